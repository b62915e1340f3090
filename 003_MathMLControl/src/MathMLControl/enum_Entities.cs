/*
 * Declares one public enumeration that gives an integer code to each name in a long list of entity
 * spellings. Each spelling gets its own member, and letter case is kept, so forms such as aacute
 * and Aacute are separate members. The values come from position: the list starts at zero and
 * counts up by one, except for two members pinned to fixed numbers, so each member's number
 * depends on every member above it. The file has no methods and no state. Any code that turns text
 * into a member, or a number back into a name, depends on the exact spellings and the order below.
 */
namespace MathMLControl
{
    /// <summary>
    /// The underlying type is the default int. C# allows two members to share a value and gives no
    /// compile error when that happens, so the values here are distinct only because of the current
    /// order and counts. Inserting, removing or reordering a member renumbers every implicit member
    /// that follows it.
    /// </summary>
    public enum enum_Entities
    {
        /// <summary>
        /// Counting begins here: aacute is 0 and Aacute is 1, so the ten members on this line take
        /// the values 0 through 9, and the next line starts at 10 with AElig.
        /// </summary>
        aacute, Aacute, abreve, Abreve, acirc, Acirc, acute, acy, Acy, aelig, 
        /// <summary>
        /// The member named and needs no escaping, because and is only a contextual word in C# and
        /// not a reserved keyword, unlike in and int further down.
        /// </summary>
        AElig, afr, Afr, agrave, Agrave, aleph, alpha, amacr, Amacr, amp, and, 
        And, andand, ang, angle, angmsd, angsph, aogon, Aogon, Aopf, ap, ape, 
        apE, apos, approx, approxeq, aring, Aring, ascr, Ascr, Assign, ast, 
        asymp, atilde, Atilde, auml, Auml, awconint, backsim, backsimeq, barwed, 
        Barwed, barwedge, bcy, Bcy, becaus, because, Because, bernou, Bernoullis, 
        beta, between, bfr, Bfr, bigcap, bigcirc, bigcup, bigodot, bigoplus, 
        bigotimes, bigsqcup, bigtriangledown, bigtriangleup, biguplus, bigvee, 
        bigwedge, blacksquare, Bopf, bot, bottom, bowtie, boxminus, boxplus, 
        boxtimes, breve, Breve, brvbar, bscr, Bscr, bsim, bsime, bsol, bull, 
        bullet, bumpe, bumpeq, cacute, Cacute, cap, Cap, caron, Cayleys, ccaron, Ccaron, 
        ccedil, Ccedil, ccirc, Ccirc, Cconint, cdot, Cdot, cedil, Cedilla, cent, 
        centerdot, CenterDot, cfr, Cfr, chcy, CHcy, check, checkmark, chi, circ, 
        circeq, circledast, circledcirc, circleddash, CircleDot, circledR,
        CircleMinus, CirclePlus, CircleTimes, cire, ClockwiseContourIntegral, CloseCurlyDoubleQuote, 
        CloseCurlyQuote, clubs, clubsuit, colon, Colon, colone, coloneq, comma, 
        commat, comp, compfn, complement, complexes, cong, Congruent, conint, 
        Conint, ContourIntegral, Copf, coprod, Coproduct, copy, cscr, Cscr, 
        ctdot, cuepr, cuesc, cularr, cup, Cup, CupCap, curarr, curlyeqprec, 
        curlyeqsucc, curlyvee, curlywedge, curren, curvearrowleft, curvearrowright, 
        /// <summary>
        /// Counting from aacute at 0, cuvee falls on 175, cwint on 178 and dagger on 179. Dagger is
        /// then set to 181 and darr to 183, so no member has the value 180 or 182. dArr continues
        /// at 184 and dashv at 185, and every later implicit member counts on from there. If two
        /// names were inserted anywhere above dagger, dagger would move to 181 and share its value
        /// with Dagger without any error, and that number would no longer map back to a single
        /// name.
        /// </summary>
        cuvee, cuwed, cwconint, cwint, dagger, Dagger = 181, darr = 183, dArr, dashv, dblac, 
        dcaron, Dcaron, dcy, Dcy, ddagger, ddarr, deg, Del, delta, Delta, dfr, 
        Dfr, dharl, dharr, DiacriticalAcute, DiacriticalDot, DiacriticalDoubleAcute, 
        DiacriticalGrave, DiacriticalTilde, diam, diamond, Diamond, diamondsuit, 
        diams, die, div, divide, djcy, DJcy, dlcorn, dollar, Dopf, dot, Dot, 
        DotDot, doteq, doteqdot, DotEqual, dotminus, dotplus, doublebarwedge, 
        DoubleContourIntegral, DoubleDot, DoubleDownArrow, DoubleLeftArrow, DoubleLeftRightArrow, 
        DoubleRightArrow, DoubleRightTee, DoubleUpArrow, DoubleUpDownArrow, DoubleVerticalBar, 
        downarrow, Downarrow, DownArrow, DownArrowUpArrow, downdownarrows, 
        downharpoonleft, downharpoonright, DownLeftVector, DownRightVector, DownTee, 
        drcorn, dscr, Dscr, dscy, DScy, dstrok, Dstrok, dtdot, duarr, duhar, 
        dzcy, DZcy, eacute, Eacute, ecaron, Ecaron, ecirc, Ecirc, ecolon, ecy, 
        Ecy, edot, eDot, Edot, efDot, efr, Efr, egrave, Egrave, egs, Element, 
        ell, emacr, Emacr, emptyv, eng, ENG, eogon, Eogon, 
        Eopf, epsi, epsiv, eqcolon, eqsim, eqslantgtr, equals, EqualTilde, 
        equest, Equilibrium, equiv, erDot, escr, Escr, esdot, esim, eta, eth, 
        ETH, euml, Euml, excl, exist, Exists, expectation, fallingdotseq, fcy, 
        Fcy, female, ffr, Ffr, flat, fnof, Fopf, forall, ForAll, fork, Fouriertrf, 
        fpartint, frac12, frac14, frac34, fscr, Fscr, gamma, Gamma, gap, gbreve, 
        Gbreve, Gcedil, gcirc, Gcirc, gcy, Gcy, gdot, Gdot, ge, gE, gel, gEl, 
        geq, geqq, geqslant, ges, gfr, Gfr, gg, Gg, ggg, gjcy, GJcy, gl, gnap, 
        gnapprox, gne, gnE, gneq, gneqq, gnsim, Gopf, grave, GreaterEqual, GreaterEqualLess, 
        GreaterFullEqual, GreaterLess, GreaterSlantEqual, GreaterTilde, gscr, 
        Gscr, gsim, gt, Gt, gtdot, gtrapprox, gtrdot, gtreqless, gtreqqless, 
        gtrless, gtrsim, Hacek, half, hamilt, hardcy, HARDcy, harr, hArr, harrw, 
        hcirc, Hcirc, hellip, hfr, Hfr, HilbertSpace, hksearow, hkswarow, hookleftarrow, 
        hookrightarrow, Hopf, hscr, Hscr, hslash, hstrok, Hstrok, HumpEqual, 
        iacute, Iacute, icirc, Icirc, icy, Icy, Idot, iecy, IEcy, iexcl, iff, 
        ifr, Ifr, igrave, Igrave, iiint, ijlig, IJlig, Im, imacr, Imacr, 
        /// <summary>
        /// in_ has a trailing underscore because in is a C# keyword. ToString returns in_ and
        /// Enum.Parse expects in_, so the plain text in does not match any member unless it is
        /// mapped first.
        /// </summary>
        image, imagline, imagpart, imath, imped, Implies, in_, infin, 
        /// <summary>
        /// int_ is escaped the same way because int is a keyword. Int on this line is a separate
        /// member with its own value, because identifiers differ by case.
        /// </summary>
        inodot, int_, Int, integers, Integral, Intersection, iocy, IOcy, 
        iogon, Iogon, Iopf, iota, iquest, iscr, Iscr, isin, isinv, itilde, 
        Itilde, iukcy, Iukcy, iuml, Iuml, jcirc, Jcirc, jcy, Jcy, jfr, Jfr, 
        Jopf, jscr, Jscr, jsercy, Jsercy, jukcy, Jukcy, kappa, kappav, kcedil, 
        Kcedil, kcy, Kcy, kfr, Kfr, kgreen, khcy, KHcy, kjcy, KJcy, Kopf, kscr, 
        Kscr, lAarr, lacute, Lacute, lagran, lambda, Lambda, lang, Lang, langle, 
        /// <summary>
        /// larr, lArr and Larr are three members told apart only by letter case. A lookup that
        /// ignores case, such as Enum.Parse with ignoreCase set, cannot tell which one the text
        /// meant, so a case-sensitive lookup is needed to land on the intended value.
        /// </summary>
        lap, Laplacetrf, laquo, larr, lArr, Larr, larrhk, larrlp, larrtl, lbrace, 
        lbrack, lcaron, Lcaron, lcedil, Lcedil, lceil, lcub, lcy, Lcy, ldca, 
        ldquo, ldquor, le, lE, LeftAngleBracket, leftarrow, Leftarrow, LeftArrow, 
        LeftArrowRightArrow, leftarrowtail, LeftCeiling, LeftDoubleBracket, LeftDownVector, 
        LeftFloor, leftharpoondown, leftharpoonup, leftleftarrows, leftrightarrow, 
        Leftrightarrow, LeftRightArrow, leftrightarrows, leftrightharpoons, leftrightsquigarrow, 
        LeftTee, leftthreetimes, LeftTriangle, LeftTriangleEqual, LeftUpVector, 
        LeftVector, leg, lEg, leq, leqq, lessapprox, lessdot, lesseqgtr, lesseqqgtr, 
        LessEqualGreater, LessFullEqual, LessGreater, lessgtr, lesssim, LessTilde, 
        lfisht, lfloor, lfr, Lfr, lg, lhard, lharu, ljcy, LJcy, ll, Ll, llarr, 
        llcorner, Lleftarrow, lmidot, Lmidot, lnap, lnapprox, lne, lnE, lneq, 
        lneqq, lnsim, lobrk, longleftarrow, LongLeftArrow, longleftrightarrow, 
        LongLeftRightArrow, longrightarrow, LongRightArrow, looparrowleft, looparrowright, 
        Lopf, loplus, lotimes, lowast, lowbar, LowerLeftArrow, LowerRightArrow, 
        lpar, lrarr, lrcorner, lrhar, lscr, Lscr, lsh, Lsh, lsim, lsqb, lsquo, 
        lsquor, lstrok, Lstrok, lt, Lt, ltdot, lthree, ltimes, ltrie, macr, male, 
        map, Map, mapsto, mcy, Mcy, mdash, mDDot, measuredangle, Mellintrf, mfr, 
        Mfr, mid, midast, middot, minus, minusb, minusd, minusdu, MinusPlus, 
        mldr, mnplus, Mopf, mp, mscr, Mscr, mu, nabla, nacute, Nacute, nap, 
        napos, napprox, natur, natural, naturals, ncaron, Ncaron, ncedil, Ncedil, 
        ncong, ncy, Ncy, ndash, ne, nearhk, nearr, nearrow, nequiv, nesear, NestedGreaterGreater, 
        NestedLessLess, nexist, nexists, nfr, Nfr, ngE, ngeqq, ngeqslant, nges, 
        ngsim, ngt, ngtr, nharr, nhArr, ni, niv, njcy, NJcy, nlarr, nlArr, nlE, 
        nleftarrow, nLeftarrow, nleftrightarrow, nLeftrightarrow, nleqq, nleqslant, 
        /// <summary>
        /// not is a contextual word in C# and is used here as a plain member name. It sits next to
        /// longer capitalised forms such as NotCongruent, which are unrelated members with their
        /// own values.
        /// </summary>
        nles, nless, nlsim, nlt, nltri, nltrie, nmid, Nopf, not, NotCongruent, 
        NotCupCap, NotDoubleVerticalBar, NotElement, NotEqual, NotExists, NotGreater, 
        NotGreaterFullEqual, NotGreaterLess, NotGreaterSlantEqual, NotGreaterTilde, 
        notin, NotLeftTriangle, NotLeftTriangleEqual, NotLess, NotLessGreater, 
        NotLessSlantEqual, NotLessTilde, notni, notniva, NotPrecedes, NotPrecedesSlantEqual, 
        NotReverseElement, NotRightTriangle, NotRightTriangleEqual, NotSquareSubsetEqual, 
        NotSquareSupersetEqual, NotSubset, NotSubsetEqual, NotSucceeds, NotSucceedsSlantEqual, 
        NotSuperset, NotSupersetEqual, NotTilde, NotTildeEqual, NotTildeFullEqual, 
        NotTildeTilde, NotVerticalBar, npar, nparallel, npr, nprcue, nprec, nrarr, 
        nrArr, nrightarrow, nRightarrow, nrtri, nrtrie, nsc, nsccue, nscr, Nscr, 
        nsim, nsime, nsimeq, nsqsube, nsqsupe, nsub, nsube, nsubE, nsubset, 
        nsubseteq, nsubseteqq, nsucc, nsup, nsupe, nsupE, nsupset, nsupseteq, 
        nsupseteqq, ntgl, ntilde, Ntilde, ntlg, ntriangleleft, ntrianglelefteq, 
        ntriangleright, ntrianglerighteq, nu, num, nvdash, nvDash, nvge, nvgt, 
        /// <summary>
        /// Members run roughly alphabetically, and a lowercase spelling comes before its
        /// capitalised twin. The numbers follow this written order and not any sorted order, so
        /// re-sorting the list would renumber nearly every member after the first change.
        /// </summary>
        nvHarr, nvlArr, nvle, nvlt, nvrArr, nwarhk, nwarr, nwarrow, nwnear, oacute, 
        Oacute, oast, ocir, ocirc, Ocirc, ocy, Ocy, odash, odblac, Odblac, odiv, 
        odot, oelig, OElig, ofr, Ofr, ogon, ograve, Ograve, oint, omacr, Omacr, 
        omega, Omega, omid, ominus, Oopf, OpenCurlyDoubleQuote, OpenCurlyQuote, 
        /// <summary>
        /// or and Or are two members, the same pattern as and and And above. Neither needs an
        /// underscore because or is not a reserved C# keyword.
        /// </summary>
        oplus, or, Or, order, orderof, ordf, ordm, oror, oscr, Oscr, oslash, 
        Oslash, osol, otilde, Otilde, otimes, ouml, Ouml, OverBar, OverBrace, 
        par, para, parallel, part, PartialD, pcy, Pcy, percnt, period, permil, 
        perp, pfr, Pfr, phi, Phi, phiv, phmmat, phone, pi, Pi, pitchfork, piv, 
        plankv, plus, plusb, plusdo, plusdu, PlusMinus, plusmn, 
        pm, Poincareplane, Popf, pound, pr, prap, prcue, pre, prE, prec, precapprox, 
        preccurlyeq, Precedes, PrecedesEqual, PrecedesSlantEqual, PrecedesTilde, 
        preceq, precnapprox, precneqq, precnsim, precsim, prime, Prime, primes, 
        prnap, prnE, prnsim, prod, Product, prop, Proportion, Proportional, propto, 
        prsim, prurel, pscr, Pscr, psi, Psi, qfr, Qfr, Qopf, qprime, qscr, Qscr, 
        quaternions, quatint, quest, questeq, quot, rAarr, racute, Racute, radic, 
        rang, Rang, rangle, raquo, rarr, rArr, Rarr, rarrhk, rarrlp, rarrtl, 
        rarrw, ratail, rationals, rbrace, rbrack, rcaron, Rcaron, rcedil, Rcedil, 
        rceil, rcub, rcy, Rcy, rdca, rdquo, rdquor, rdsh, Re, real, realine, realpart, 
        reals, rect, reg, ReverseElement, ReverseEquilibrium, ReverseUpEquilibrium, 
        rfisht, rfloor, rfr, Rfr, rhard, rharu, rho, rhov, RightAngleBracket, 
        rightarrow, Rightarrow, RightArrow, RightArrowLeftArrow, rightarrowtail, 
        RightCeiling, RightDoubleBracket, RightDownVector, RightFloor, rightharpoondown, 
        rightharpoonup, rightleftarrows, rightleftharpoons, rightrightarrows, 
        rightsquigarrow, RightTee, RightTeeArrow, rightthreetimes, RightTriangle, 
        RightTriangleEqual, RightUpVector, RightVector, ring, risingdotseq, 
        rlarr, rlhar, robrk, Ropf, roplus, rotimes, rpar, rrarr, Rrightarrow, 
        rscr, Rscr, rsh, Rsh, rsqb, rsquo, rsquor, rthree, rtimes, rtrie, sacute, 
        Sacute, sc, scap, scaron, Scaron, sccue, sce, scE, scedil, Scedil, scirc, 
        Scirc, scnap, scnsim, scsim, scy, Scy, sdot, searhk, searr, searrow, 
        sect, semi, seswar, sfr, Sfr, sharp, shchcy, SHCHcy, 
        shcy, SHcy, shy, sigma, Sigma, sigmav, sim, sime, simeq, simg, siml, 
        simne, SmallCircle, 
        softcy, SOFTcy, sol, Sopf, spades, 
        spadesuit, sqcap, sqcup, Sqrt, sqsub, sqsube, sqsubset, sqsubseteq, 
        sqsup, sqsupe, sqsupset, sqsupseteq, squ, square, Square, SquareIntersection, 
        SquareSubset, SquareSubsetEqual, SquareSuperset, SquareSupersetEqual, 
        SquareUnion, squarf, squf, sscr, Sscr, sstarf, star, Star, straightepsilon, 
        straightphi, sub, Sub, sube, subE, subne, subnE, subset, Subset, subseteq, 
        subseteqq, SubsetEqual, subsetneq, subsetneqq, succ, succapprox, succcurlyeq, 
        Succeeds, SucceedsEqual, SucceedsSlantEqual, SucceedsTilde, succeq, succnapprox, 
        /// <summary>
        /// sup1, sup2 and sup3 show that digits may follow the first letter of an identifier. They
        /// are ordinary members, and the digit in the name has no link to the member's numeric
        /// value.
        /// </summary>
        succnsim, succsim, SuchThat, sum, Sum, sup, Sup, sup1, sup2, sup3, 
        supe, supE, Superset, SupersetEqual, supne, supnE, supset, Supset, supseteq, 
        supseteqq, supsetneq, supsetneqq, swarhk, swarr, swarrow, swnwar, szlig, 
        tau, tcaron, Tcaron, tcedil, Tcedil, tcy, Tcy, tdot, 
        tfr, Tfr, there4, therefore, Therefore, theta, Theta, thetav, 
        thorn, THORN, tilde, Tilde, TildeEqual, 
        TildeFullEqual, TildeTilde, times, timesb, tint, toea, 
        top, Topf, tosa, tprime, trade, 
        trianglelefteq, triangleq, trianglerighteq, trie, TripleDot, 
        tscr, Tscr, tscy, TScy, tshcy, TSHcy, tstrok, 
        Tstrok, twixt, twoheadleftarrow, twoheadrightarrow, uacute, Uacute, uarr, 
        uArr, ubrcy, Ubrcy, ubreve, Ubreve, ucirc, Ucirc, ucy, Ucy, udarr, udblac, 
        Udblac, udhar, ufr, Ufr, ugrave, Ugrave, uharl, uharr, ulcorn, 
        /// <summary>
        /// This line holds more names than most, but line breaks carry no meaning. Only the
        /// comma-separated sequence decides each value, so reflowing the lines is harmless as long
        /// as no name is added, dropped or moved.
        /// </summary>
        ulcorner, umacr, Umacr, uml, UnderBar, UnderBrace, Union, UnionPlus, uogon, Uogon, Uopf, uparrow, 
        Uparrow, UpArrow, UpArrowDownArrow, updownarrow, Updownarrow, UpDownArrow, 
        UpEquilibrium, upharpoonleft, upharpoonright, uplus, UpperLeftArrow, 
        UpperRightArrow, upsi, Upsi, upsilon, Upsilon, UpTee, upuparrows,
        urcorn, urcorner, uring, Uring, uscr, Uscr, utdot, utilde, 
        Utilde, uuarr, uuml, Uuml, varepsilon, 
        varkappa, varnothing, varphi, varpi, varpropto, varr, vArr, varrho, varsigma, 
        vartheta, vartriangleleft, vartriangleright, Vbar, vcy, Vcy, vdash, 
        vDash, Vdash, VDash, vee, Vee, veebar, veeeq, vellip, verbar, Verbar, 
        vert, Vert, VerticalBar, VerticalLine, VerticalTilde, vfr, Vfr, vltri, 
        vnsub, vnsup, Vopf, vprop, vrtri, vscr, Vscr, Vvdash, wcirc, Wcirc, wedge, 
        Wedge, wedgeq, weierp, wfr, Wfr, Wopf, wp, wr, wreath, wscr, Wscr, 
        xcap, xcirc, xcup, xdtri, xfr, Xfr, xharr, xi, Xi, xlarr, xodot, 
        Xopf, xoplus, xotime, xrarr, xscr, Xscr, xsqcup, xuplus, xutri, xvee,
        xwedge, yacute, Yacute, yacy, YAcy, ycirc, Ycirc, ycy, Ycy, yen, yfr, 
        Yfr, yicy, YIcy, Yopf, yscr, Yscr, yucy, YUcy, yuml, Yuml, zacute, 
        Zacute, zcaron, Zcaron, zcy, Zcy, zdot, Zdot, zeetrf, zeta, zfr, Zfr, 
        /// <summary>
        /// crarr comes after Zscr, outside the alphabetical run. As the last member, its value is
        /// one more than Zscr's. Appending after it is the only place a new name can go without
        /// changing the number of any existing member.
        /// </summary>
        zhcy, ZHcy, zigrarr, Zopf, zscr, Zscr, crarr
    }
}
