/*
 * Turns a MathML expression into a nested token list, evaluates it for a given x, and samples it
 * into plot points. The constructor reads markup from text or a file, rewrites paired vertical-bar
 * operators into abs elements, strips every ampersand and loads the result into Doc. ParseMathML
 * has to run before CalcMathML or GetDrawInfo, because it fills CalcAry through the recursive
 * AddArrayList and its helpers. Calc walks that list, evaluates functions and groups recursively,
 * then applies operator precedence with two stacks, reporting failure through a ref flag rather
 * than its return value. The object also holds a Bitmap and its position for hit testing.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Xml;
using System.IO;
using System.Windows.Forms;

namespace Calc
{
    /// <summary>
    /// MathMLを解析し，数式を計算する
    /// MathMLの構造をターミナルテーブルに変換する
    /// 自作のMathML構造
    /// x -> "x" , PI -> 3.141592653589793, e -> 2.718281828459045, 一般数値 -> double値
    /// 演算子 -> TOperator.ADD TOperator.SUB TOperator.MUL TOperator.DIV TOperator.POW 
    /// 関数 ->　arrayListのなかに名前+引数のarraylist
    /// 複雑な式の分割 ->　かっこでくくっている掛け算はさらにarrylist
    /// </summary>
    public class MathML
    {
        #region フィールド
        /// <summary>
        /// Holds the markup after the constructor's rewriting; ParseMathML reads only its root
        /// element's children, and AddElement creates its detached wrapper nodes in this same
        /// document.
        /// </summary>
        private XmlDocument Doc;
        /// <summary>
        /// False until ParseMathML has run; CalcMathML refuses to evaluate while it is false.
        /// </summary>
        private bool IsInputMathML;
        /// <summary>
        /// Token list built by ParseMathML: doubles, strings such as "x", function names and
        /// operator text, and nested ArrayLists. Calc evaluates each nested list to a single
        /// operand. ParseMathML clears and refills it on every call.
        /// </summary>
        private ArrayList CalcAry;
        /// <summary>
        /// Image passed to the constructor; IsIncluded reads its width and height, and getImage
        /// returns it.
        /// </summary>
        private Bitmap Picture; //2006/4/18
        /// <summary>
        /// Top-left corner of the image in the caller's coordinates, starting at (0,0) until
        /// SetBitmapPosition assigns it.
        /// </summary>
        private Point BitmapPosition; //2006/4/18
        /// <summary>
        /// The constructor's Value argument as given, stored before any file reading or rewriting,
        /// so with IsFileName true it holds the path rather than the markup.
        /// </summary>
        private string sXml;
        #endregion //フィールド
        #region 演算子の優先順位を返す
        /// <summary>
        /// Precedence for the reduction loop in Calc: add and subtract 1, multiply and divide 2,
        /// power 3; a higher number binds tighter, and equal numbers reduce left to right because
        /// Calc compares with &lt;=.
        /// </summary>
        private int getOperatorPrior(TOperator oper){
            if(oper.Equals(TOperator.ADD)) return 1;
            if(oper.Equals(TOperator.SUB)) return 1;
            if(oper.Equals(TOperator.DIV)) return 2;
            if(oper.Equals(TOperator.MUL)) return 2;
            if(oper.Equals(TOperator.POW)) return 3;
            return 0;
        }
        #endregion
        #region 初期化コンストラクタ
        /// <summary>
        /// Value is markup, or a file path when IsFileName is true; the ampersand removal that
        /// follows the bar rewrite turns entity references into plain text, which is why the token
        /// tests in AddArrayList and Calc compare against such text without the leading ampersand.
        /// LoadXml throws an XmlException if the rewritten text is not well-formed.
        /// </summary>
        public MathML(string Value, bool IsFileName, Bitmap pic)
        {
            IsInputMathML = false;
            Picture = pic;
            CalcAry = new ArrayList();
            BitmapPosition = new Point();
            Doc = new XmlDocument();
            // With no resolver set, LoadXml does not fetch external resources such as DTDs
            // referenced by the markup.
            Doc.XmlResolver = null;
            // Stored before the file branch replaces Value, so getSXml returns exactly what the
            // caller passed.
            sXml = Value;
            if (IsFileName)
            {
                // FileMode.Open throws if the file does not exist; the whole file is read into
                // Value and the reader is closed before parsing continues.
                StreamReader SReader = new StreamReader(new FileStream(Value, FileMode.Open));
                Value = SReader.ReadToEnd();
                SReader.Close();
            }
            //絶対値の対応 (2005/06/13)
            System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(@"(<mo(?: [^>]*)?>&verbar;</mo>)(.*?)(<mo(?: [^>]*)?>&verbar;</mo>)", System.Text.RegularExpressions.RegexOptions.Singleline | System.Text.RegularExpressions.RegexOptions.Compiled);
            // Each vertical-bar mo pair, with or without attributes, becomes one abs element
            // around whatever lies between them; the lazy match pairs bars in order, so |a|+|b|
            // becomes two abs elements, while a bar nested inside another pair closes the outer
            // one early. This must run before the ampersand removal on the next line, because the
            // pattern contains the ampersand.
            Value = r.Replace(Value, @"<abs>$2</abs>");
            //XMLに変換できないもの(2005/06/15)
            Value = Value.Replace("&", "");
            //投入
            Doc.LoadXml(Value);
        }
        #endregion //初期化コンストラクタ
        #region 数式構造解析(パース)
        /// <summary>
        /// Must be called before CalcMathML; each call rebuilds CalcAry from Doc, and since
        /// AddElement parses clones, Doc is left unchanged and repeated calls give the same list.
        /// </summary>
        public void ParseMathML()
        {
            CalcAry.Clear();
            IsInputMathML = true;
            // The root element's own tag is not examined; its children become the top-level
            // tokens.
            AddArrayList(ref CalcAry, Doc.DocumentElement);
        }
        #endregion //数式構造解析(パース)
        #region sXmlゲッタ
        /// <summary>
        /// Returns the constructor argument unchanged: markup text or a file path, before the abs
        /// rewrite and ampersand removal.
        /// </summary>
        public string getSXml()
        {
            return sXml;
        }
        #endregion //sXmlゲッタ
        #region 引数TargetにMathMLを解析した結果を反映させる
        /// <summary>
        /// Parses Elmt's children into a fresh list; callers add the list only when it is
        /// non-empty.
        /// </summary>
        private ArrayList ParseMathMLRecursive(XmlElement Elmt)
        {
            ArrayList Ary = new ArrayList();
            AddArrayList(ref Ary, Elmt);
            return Ary;
        }
        #endregion //引数TargetにMathMLを解析した結果を反映させる
        #region mfracをパース
        /// <summary>
        /// Builds [numerator list, "divide", denominator list], which AddArrayList adds as a single
        /// nested list, so Calc evaluates the fraction as one operand. Example: 6 over x at x = 3
        /// gives [[6], "divide", ["x"]] and 2. The two parts are taken by child position, so the
        /// first two child nodes must be elements or the cast throws InvalidCastException.
        /// </summary>
        private ArrayList ParseMFrac(XmlElement MFracElmt)
        {
            ArrayList Ary = new ArrayList();
            ArrayList Numerator = new ArrayList();
            ArrayList Denominator = new ArrayList();
            AddElement(ref Numerator, (XmlElement)MFracElmt.ChildNodes.Item(0));
            AddElement(ref Denominator, (XmlElement)MFracElmt.ChildNodes.Item(1));
            Ary.Add(Numerator);
            Ary.Add("divide");
            Ary.Add(Denominator);
            return Ary;
        }

        /// <summary>
        /// Adds Elmt itself, not only its children, by parsing a detached copy inside a wrapper.
        /// </summary>
        private void AddElement(ref ArrayList Target, XmlElement Elmt)
        {
            // AddArrayList scans only children, so the element is placed inside a wrapper to be
            // scanned itself: an mn holding 3 yields [3.0], whereas passing the mn directly would
            // add nothing, because its only child is text.
            XmlElement Wrap = Elmt.OwnerDocument.CreateElement("mrow");
            // A deep clone is appended because appending the original node would move it out of
            // its parent in Doc and change what later ParseMathML calls see; the wrapper is never
            // attached to Doc.
            Wrap.AppendChild(Elmt.CloneNode(true));
            AddArrayList(ref Target, Wrap);
        }
        #endregion //mfracをパース
        #region 画像情報の線をクリックしたときの判定
        /// <summary>
        /// Despite its name this property both reads and writes the position, with no validation.
        /// </summary>
        public Point SetBitmapPosition
        {
            set { BitmapPosition = value; }
            get { return BitmapPosition; }
        }

        /// <summary>
        /// Inclusive hit test against the image rectangle: at position (10,20) with a 100×50 image,
        /// x from 10 to 110 and y from 20 to 70 count as inside, both edges included.
        /// </summary>
        public bool IsIncluded(int x,int y)
        {
            // Picture is read here, so the image given to the constructor must not be null when
            // this is called.
            int sx = BitmapPosition.X, sy = BitmapPosition.Y, h = Picture.Height, w = Picture.Width;
            if (sx <= x && x <= sx + w)
                if (sy <= y && y <= sy + h)
                    return true;
            return false;
        }
        #endregion //画像情報の線をクリックしたときの判定

        #region MathMLのroot要素のパース
        /// <summary>
        /// The msqrt children are parsed as one row into a single list, which AddArrayList places
        /// right after the "sqrt" token so that Calc takes it as the argument.
        /// </summary>
        private ArrayList ParseRoot(XmlElement MSqrt)
        {
            ArrayList Ary = new ArrayList();
            AddArrayList(ref Ary, MSqrt);
            return Ary;
        }
        #endregion //MathMLのroot要素のパース
        #region MathMLのmsup要素のパース
        /// <summary>
        /// Builds [base list, "^", exponent list] as one nested operand, so the power binds only to
        /// the msup's base. Example: 2 followed by msup(x, 2) at x = 3 gives [2.0, [["x"], "^",
        /// [2.0]]], which is 2 × 9 = 18.
        /// </summary>
        private ArrayList ParseMSup(XmlElement MSupElmt)
        {
            ArrayList Ary = new ArrayList();
            ArrayList Bottom = new ArrayList();
            ArrayList Index = new ArrayList();
            AddElement(ref Bottom, (XmlElement)MSupElmt.ChildNodes.Item(0));
            AddElement(ref Index, (XmlElement)MSupElmt.ChildNodes.Item(1));
            Ary.Add(Bottom);
            Ary.Add("^");
            Ary.Add(Index);
            return Ary;
        }
        #endregion //MathMLのmsup要素のパース

        #region AddArrayList : Arylistに挿入
        /// <summary>
        /// ArrayListに第一引数のElmtを要素として挿入
        /// </summary>
        /// <param name="Target">arrayList配列</param>
        /// <param name="Elmt">xmlElement</param>
        private void AddArrayList(ref ArrayList Target, XmlElement Elmt)
        {
            //関数またはXValueか
            XmlNodeList XNodeLst = Elmt.ChildNodes;
            ArrayList Child;
            // Only element children produce tokens; text and comment nodes are skipped, as are
            // elements whose tag is not matched by the switch, together with their contents.
            foreach (XmlNode n in XNodeLst)
            {
                if (n.NodeType == XmlNodeType.Element)
                {
                    switch (n.LocalName)
                    {
                        // The token is chosen by the mi's text; its FirstChild must exist, so an
                        // empty mi element throws NullReferenceException.
                        case "mi":
                            //関数またはXValueか定数
                            switch (n.FirstChild.Value)
                            {
                                case "x":
                                    Target.Add("x");
                                    break;
                                // These two forms are matched as they stand after the constructor
                                // strips the ampersand.
                                case "#x003C0;":
                                case "pi;":
                                    Target.Add(Math.PI);
                                    break;
                                case "e":
                                    Target.Add(Math.E);
                                    break;
                                //関数
                                case "sin":
                                    Target.Add("sin");
                                    Child = ParseMathMLRecursive((XmlElement)n);
                                    if (Child.Count > 0)
                                        Target.Add(Child);
                                    break;
                                case "cos":
                                    Target.Add("cos");
                                    Child = ParseMathMLRecursive((XmlElement)n);
                                    if (Child.Count > 0)
                                        Target.Add(Child);
                                    break;
                                case "tan":
                                    Target.Add("tan");
                                    Child = ParseMathMLRecursive((XmlElement)n);
                                    if (Child.Count > 0)
                                        Target.Add(Child);
                                    break;
                                case "sinh":
                                    Target.Add("sinh");
                                    Child = ParseMathMLRecursive((XmlElement)n);
                                    if (Child.Count > 0)
                                        Target.Add(Child);
                                    break;
                                case "cosh":
                                    Target.Add("cosh");
                                    Child = ParseMathMLRecursive((XmlElement)n);
                                    if (Child.Count > 0)
                                        Target.Add(Child);
                                    break;
                                case "tanh":
                                    Target.Add("tanh");
                                    Child = ParseMathMLRecursive((XmlElement)n);
                                    if (Child.Count > 0)
                                        Target.Add(Child);
                                    break;
                                case "asin":
                                    Target.Add("asin");
                                    Child = ParseMathMLRecursive((XmlElement)n);
                                    if (Child.Count > 0)
                                        Target.Add(Child);
                                    break;
                                case "acos":
                                    Target.Add("acos");
                                    Child = ParseMathMLRecursive((XmlElement)n);
                                    if (Child.Count > 0)
                                        Target.Add(Child);
                                    break;
                                case "atan":
                                    Target.Add("atan");
                                    Child = ParseMathMLRecursive((XmlElement)n);
                                    if (Child.Count > 0)
                                        Target.Add(Child);
                                    break;
                                case "ln":
                                    Target.Add("ln");
                                    Child = ParseMathMLRecursive((XmlElement)n);
                                    if (Child.Count > 0)
                                        Target.Add(Child);
                                    break;
                                case "log":
                                    Target.Add("log");
                                    Child = ParseMathMLRecursive((XmlElement)n);
                                    if (Child.Count > 0)
                                        Target.Add(Child);
                                    break;
                                case "sgn":
                                    Target.Add("sgn");
                                    Child = ParseMathMLRecursive((XmlElement)n);
                                    if (Child.Count > 0)
                                        Target.Add(Child);
                                    break;
                                default:
                                    // Any other mi text must parse as a number; something like "y"
                                    // makes double.Parse throw FormatException and stops the whole
                                    // parse.
                                    Target.Add(double.Parse(n.FirstChild.Value));
                                    break;

                            } //end switch (n.FirstChild.Value)
                            break;
                        case "mo":
                            //リッチエディタ上で無視
                            switch (n.FirstChild.Value)
                            {
                                // These bracket forms are discarded; grouping survives only as the
                                // nested lists made from mrow and mfenced.
                                case "lpar;":
                                case "rpar;":
                                case "lbrace;":
                                case "rbrace;":
                                case "lbrack;":
                                case "rbrack;":
                                    break;
                                default:
                                    // Other operators are stored as their text; Calc acts only on
                                    // the particular forms listed in its switch.
                                    Target.Add(n.FirstChild.Value);
                                    break;
                            }
                            break;
                        case "mn":
                            // Parsed with the current culture's number format; non-numeric text
                            // throws FormatException.
                            Target.Add(double.Parse(n.FirstChild.Value));
                            break;
                        case "mfrac":
                            //分数式発見
                            Target.Add(ParseMFrac((XmlElement)n));
                            break;
                        case "msqrt":
                            //平方根発見
                            Target.Add("sqrt");
                            Target.Add(ParseRoot((XmlElement)n));
                            break;
                        case "msup":
                            //べき乗発見
                            Target.Add(ParseMSup((XmlElement)n));
                            break;
                        case "mrow":
                            //かっこで囲まれた数式
                            Child = ParseMathMLRecursive((XmlElement)n);
                            if (Child.Count > 0)
                                Target.Add(Child);
                            break;
                        case "abs":
                            // "abs" is added as a token here, and Calc applies the absolute
                            // value to the list that follows it.
                            Target.Add("abs");
                            Child = ParseMathMLRecursive((XmlElement)n);
                            if (Child.Count > 0)
                                Target.Add(Child);
                            break;
                        case "mfenced":
                            //2006/5/1
                            Child = ParseMathMLRecursive((XmlElement)n);
                            if (Child.Count > 0)
                                Target.Add(Child);
                            break;
                    } //end switch (n.LocalName【タグ】) 
                } //end if (n.NodeType == XmlNodeType.Element)
            } //end foreach (XmlNode n in XNodeLst)
        }
        #endregion //AddArrayList : Arylistに挿入
        #region 数式の計算
        /// <summary>
        /// Evaluates the parsed formula at X, and Countable receives whether the returned value is
        /// meaningful. If ParseMathML has not run, it shows a message box and returns 0 while
        /// leaving Countable untouched.
        /// </summary>
        public double CalcMathML(double X, ref bool Countable)
        {
            if (!IsInputMathML)
            {
                System.Windows.Forms.MessageBox.Show("まだ数式が入力されていない");
                return 0;
            }
            // Starts true because Calc only clears it or copies a true success flag into it; it is
            // never set true again after a failure.
            bool IsCountable = true;
            double d = Calc(CalcAry, X, ref IsCountable);
            Countable = IsCountable;
            return d;
        }

        /// <summary>
        /// Two phases. First, tokens become a flat CalcArray of doubles and TOperator values, with
        /// functions, groups and nested lists evaluated recursively and a multiplication inserted
        /// between adjacent operands. Second, precedence is applied with a value stack and an
        /// operator stack. Any failure returns 1.0 with IsCountable false, and an empty list
        /// returns 0.0 with IsCountable false.
        /// </summary>
        private double Calc(ArrayList Ary, double XValue, ref bool IsCountable)
        {
            double Result = 0.0;
            // Set false only just before the check at the end of the same iteration, which then
            // returns, so it is true whenever a new token is examined.
            bool SuccessFlag = true;
            ArrayList CalcArray = new ArrayList();
            // True at the start and after an operator; when an operand arrives while it is false,
            // a multiplication is inserted before it.
            bool Before = true;
            // True when the current token set oper rather than producing a value.
            bool isOperand = false;
            // The operator to push when isOperand is true; its ADD start value is never pushed on
            // its own.
            TOperator oper = TOperator.ADD;
            IEnumerator i = Ary.GetEnumerator();
            while (i.MoveNext())
            {
                object o = i.Current;
                // A numeric token becomes the value pushed at the bottom of the loop.
                if (o.GetType() == typeof(double))
                {
                    Result = (double)o;
                    if (!Before)
                        oper = TOperator.MUL;
                    isOperand = false;
                }
                else if (o.GetType() == typeof(int))
                {
                    Result = (int)o;
                    if (!Before)
                        oper = TOperator.MUL;
                    isOperand = false;
                }
                else if (o.GetType() == typeof(string))
                {
                    switch ((string)o)
                    {
                        case "sqrt":
                            // Each function consumes the next token as its argument. sqrt casts it
                            // to ArrayList; named functions also accept a single non-list token.
                            // A function name at the end of the list fails here.
                            i.MoveNext();
                            o = i.Current;
                            double X = Calc((ArrayList)o, XValue, ref SuccessFlag);
                            // A negative radicand or a failed inner evaluation fails the whole
                            // expression; for example, sqrt of x − 4 at x = 3 makes that point
                            // undrawable.
                            if (SuccessFlag && X >= 0.0)
                                Result = Math.Sqrt(X);
                            else
                            {
                                Result = 1;
                                SuccessFlag = false;
                            }
                            isOperand = false;
                            break;
                        case "sin":
                            i.MoveNext();
                            o = i.Current;
                            SuccessFlag = true;
                            // Example: ["sin", "x"] at x = 0 gives AsList(["x"]) = 0 and a result
                            // of 0.
                            double sin = Calc(AsList(o), XValue, ref SuccessFlag);
                            if (SuccessFlag)
                                Result = Math.Sin(sin);
                            else
                            {
                                Result = 1;
                                SuccessFlag = false;
                            }
                            isOperand = false;
                            break;

                        case "cos":
                            i.MoveNext();
                            o = i.Current;
                            SuccessFlag = true;
                            double cos = Calc(AsList(o), XValue, ref SuccessFlag);
                            if (SuccessFlag)
                                Result = Math.Cos(cos);
                            else
                            {
                                Result = 1;
                                SuccessFlag = false;
                            }
                            isOperand = false;
                            break;
                        case "tan":
                            i.MoveNext();
                            o = i.Current;
                            SuccessFlag = true;
                            double tan = Calc(AsList(o), XValue, ref SuccessFlag);
                            if (SuccessFlag)
                                Result = Math.Tan(tan);
                            else
                            {
                                Result = 1;
                                SuccessFlag = false;
                            }
                            isOperand = false;
                            break;
                        case "sinh":
                            i.MoveNext();
                            o = i.Current;
                            SuccessFlag = true;
                            double sinh = Calc(AsList(o), XValue, ref SuccessFlag);
                            if (SuccessFlag)
                                Result = Math.Sinh(sinh);
                            else
                            {
                                Result = 1;
                                SuccessFlag = false;
                            }
                            isOperand = false;
                            break;
                        case "cosh":
                            i.MoveNext();
                            o = i.Current;
                            SuccessFlag = true;
                            double cosh = Calc(AsList(o), XValue, ref SuccessFlag);
                            if (SuccessFlag)
                                Result = Math.Cosh(cosh);
                            else
                            {
                                Result = 1;
                                SuccessFlag = false;
                            }
                            isOperand = false;
                            break;
                        case "tanh":
                            i.MoveNext();
                            o = i.Current;
                            SuccessFlag = true;
                            double tanh = Calc(AsList(o), XValue, ref SuccessFlag);
                            if (SuccessFlag)
                                Result = Math.Tanh(tanh);
                            else
                            {
                                Result = 1;
                                SuccessFlag = false;
                            }
                            isOperand = false;
                            break;
                        case "asin":
                            i.MoveNext();
                            o = i.Current;
                            SuccessFlag = true;
                            double asin = Calc(AsList(o), XValue, ref SuccessFlag);
                            // Values outside [−1, 1] are treated as failures instead of being
                            // passed to Math.Asin; acos below does the same.
                            if (SuccessFlag && Math.Abs(asin) <= 1)
                                Result = Math.Asin(asin);
                            else
                            {
                                Result = 1;
                                SuccessFlag = false;
                            }
                            isOperand = false;
                            break;
                        case "acos":
                            i.MoveNext();
                            o = i.Current;
                            SuccessFlag = true;
                            double acos = Calc(AsList(o), XValue, ref SuccessFlag);
                            if (SuccessFlag && Math.Abs(acos) <= 1)
                                Result = Math.Acos(acos);
                            else
                            {
                                Result = 1;
                                SuccessFlag = false;
                            }
                            isOperand = false;
                            break;
                        case "atan":
                            i.MoveNext();
                            o = i.Current;
                            SuccessFlag = true;
                            double atan = Calc(AsList(o), XValue, ref SuccessFlag);
                            if (SuccessFlag)
                                Result = Math.Atan(atan);
                            else
                            {
                                Result = 1;
                                SuccessFlag = false;
                            }
                            isOperand = false;
                            break;
                        case "log":
                            i.MoveNext();
                            o = i.Current;
                            SuccessFlag = true;
                            double log = Calc(AsList(o), XValue, ref SuccessFlag);
                            // Base-10 logarithm, positive arguments only: log 100 gives 2, while 0
                            // or a negative value fails.
                            if (SuccessFlag && log > 0.0)
                                Result = Math.Log10(log);
                            else
                            {
                                Result = 1;
                                SuccessFlag = false;
                            }
                            isOperand = false;
                            break;
                        case "ln":
                            i.MoveNext();
                            o = i.Current;
                            SuccessFlag = true;
                            double ln = Calc(AsList(o), XValue, ref SuccessFlag);
                            // Natural logarithm; like log, it accepts positive arguments only.
                            if (SuccessFlag && ln > 0.0)
                                Result = Math.Log(ln);
                            else
                            {
                                Result = 1;
                                SuccessFlag = false;
                            }
                            isOperand = false;
                            break;
                        case "sgn":
                            i.MoveNext();
                            o = i.Current;
                            SuccessFlag = true;
                            double sgn = Calc(AsList(o), XValue, ref SuccessFlag);
                            if (SuccessFlag)
                                Result = Math.Sign(sgn);
                            else
                            {
                                Result = 1;
                                SuccessFlag = false;
                            }
                            isOperand = false;
                            break;

                        case "abs":
                            i.MoveNext();
                            o = i.Current;
                            SuccessFlag = true;
                            double absValue = Calc(AsList(o), XValue, ref SuccessFlag);
                            if (SuccessFlag)
                                Result = Math.Abs(absValue);
                            else
                            {
                                Result = 1;
                                SuccessFlag = false;
                            }
                            isOperand = false;
                            break;

                        // Collects tokens up to the next identical token. The count only goes
                        // down, so nesting is not recognised and the first matching token closes
                        // the group; that closing token must be present later in the same list.
                        case "#x0007C;":
                            ArrayList AbsGroup = new ArrayList();
                            int BracketCount = 1;
                            while (BracketCount > 0)
                            {
                                i.MoveNext();
                                o = i.Current;
                                AbsGroup.Add(o);
                                if (o.GetType() == typeof(string) && (string)o == "#x0007C;")
                                    BracketCount--;
                            }
                            // Drops the closing token so that only the inner tokens are evaluated.
                            AbsGroup.RemoveAt(AbsGroup.Count - 1);
                            SuccessFlag = true;
                            double abs = Calc(AbsGroup, XValue, ref SuccessFlag);
                            if (SuccessFlag)
                                Result = Math.Abs(abs);
                            else
                            {
                                Result = 1;
                                SuccessFlag = false;
                            }
                            isOperand = false;
                            break;
                        
                        // Parenthesis group with depth counting, so inner pairs stay inside.
                        // Example: open, 2, +, open, 1, close, close collects 2, +, open, 1,
                        // close, and the recursive Calc evaluates the inner pair to give 3.
                        case "#x00028;":
                            ArrayList ParenGroup = new ArrayList();
                            BracketCount = 1;
                            while (BracketCount > 0)
                            {
                                i.MoveNext();
                                o = i.Current;
                                ParenGroup.Add(o);
                                if (o.GetType() == typeof(string) && (string)o == "#x00028;")
                                    BracketCount++;
                                if (o.GetType() == typeof(string) && (string)o == "#x00029;")
                                    BracketCount--;
                            }
                            ParenGroup.RemoveAt(ParenGroup.Count - 1);
                            SuccessFlag = true;
                            double ParenValue = Calc(ParenGroup, XValue, ref SuccessFlag);
                            if (SuccessFlag)
                                Result = ParenValue;
                            else
                            {
                                Result = 1;
                                SuccessFlag = false;
                            }
                            isOperand = false;
                            break;
                        // Brace group: depth counting as for parentheses, and the value is used
                        // unchanged.
                        case "#x0007B;":
                            ArrayList BraceGroup = new ArrayList();
                            BracketCount = 1;
                            while (BracketCount > 0)
                            {
                                i.MoveNext();
                                o = i.Current;
                                BraceGroup.Add(o);
                                if (o.GetType() == typeof(string) && (string)o == "#x0007B;")
                                    BracketCount++;
                                if (o.GetType() == typeof(string) && (string)o == "#x0007D;")
                                    BracketCount--;
                            }
                            BraceGroup.RemoveAt(BraceGroup.Count - 1);
                            SuccessFlag = true;
                            double BraceValue = Calc(BraceGroup, XValue, ref SuccessFlag);
                            if (SuccessFlag)
                                Result = BraceValue;
                            else
                            {
                                Result = 1;
                                SuccessFlag = false;
                            }
                            isOperand = false;
                            break;
                        // Square-bracket group: depth counted the same way, and the value is
                        // floored, so 2.7 gives 2 and −2.3 gives −3.
                        case "#x0005B;":
                            ArrayList BracketGroup = new ArrayList();
                            BracketCount = 1;
                            while (BracketCount > 0)
                            {
                                i.MoveNext();
                                o = i.Current;
                                BracketGroup.Add(o);
                                if (o.GetType() == typeof(string) && (string)o == "#x0005B;")
                                    BracketCount++;
                                if (o.GetType() == typeof(string) && (string)o == "#x0005D;")
                                    BracketCount--;
                            }
                            BracketGroup.RemoveAt(BracketGroup.Count - 1);
                            SuccessFlag = true;
                            double BracketValue = Calc(BracketGroup, XValue, ref SuccessFlag);
                            if (SuccessFlag)
                                Result = Math.Floor(BracketValue);
                            else
                            {
                                Result = 1;
                                SuccessFlag = false;
                            }
                            isOperand = false;
                            break;

                        case "x":
                            // The variable takes the XValue passed down through every recursive
                            // call.
                            Result = XValue;
                            isOperand = false;
                            break;
                        // Operator tokens only set oper and isOperand; no value is produced.
                        case "#x0002B;":
                            oper = TOperator.ADD;
                            isOperand = true;
                            break;
                        case "#x02212;":
                            oper = TOperator.SUB;
                            isOperand = true;
                            break;
                        case "#x000D7;":
                            oper = TOperator.MUL;
                            isOperand = true;
                            break;
                        case "#x0002F;":
                            oper = TOperator.DIV;
                            isOperand = true;
                            break;
                        // "divide" comes from ParseMFrac and "^" from ParseMSup.
                        case "divide":
                            oper = TOperator.DIV;
                            isOperand = true;
                            break;
                        case "^":
                            oper = TOperator.POW;
                            isOperand = true;
                            break;
                    } //end switch ((string)o)
                } //end if (o.GetType() == typeof(string))
                else if (o.GetType() == typeof(ArrayList))
                {
                    bool Success = true;
                    double d = Calc((ArrayList)o, XValue, ref Success);
                    if (Success)
                        Result = d;
                    else
                    {
                        Result = 1;
                        SuccessFlag = false;
                    }
                    isOperand = false;
                }
                // Any failure ends evaluation here at once, returning 1.0; callers must rely on
                // the flag, not the value.
                if (!SuccessFlag)
                {
                    IsCountable = false;
                    return 1.0;
                }
                // Example: [2.0, "x"] at x = 3 pushes 2, then a multiplication and 3, giving [2,
                // MUL, 3] and 6.
                if (isOperand)
                    CalcArray.Add(oper);
                else if (Before)
                    CalcArray.Add(Result);
                else
                {
                    // Implicit multiplication between adjacent operands, as between a number and a
                    // following x, function or group.
                    CalcArray.Add(TOperator.MUL);
                    CalcArray.Add(Result);
                }
                // Remembers whether this token was an operator, for the implicit-multiplication
                // test on the next token.
                Before = isOperand;
            }

            // A leading minus is read as subtraction from zero.
            if (CalcArray.Count > 0 && CalcArray[0].Equals(TOperator.SUB))
                CalcArray.Insert(0, 0.0);
            // CalcArray's length bounds both the value count and the operator count, so the two
            // stacks below cannot overflow.
            int ArraySize = CalcArray.Count;
            // An empty list, such as an empty group, is not countable and yields 0.
            if (ArraySize == 0)
            {
                IsCountable = false;
                return 0.0;
            }
            double[] OperList = new double[ArraySize];
            int OperPos = 0;
            TOperator[] SaveOper = new TOperator[ArraySize];
            int SavePos = 0;
            // Priority of the operator on top of SaveOper; 4 stands for an empty stack, and the
            // SavePos > 0 test also guards the loop.
            int PreOperPrior = 4;
            // Example: [1, SUB, 2, MUL, 3] pushes 1, then SUB; 2; MUL binds tighter, so it is
            // pushed too; then 3. The final unwinding computes 2×3 = 6, then 1 − 6 = −5.
            foreach (object item in CalcArray)
            {
                if (item.GetType() == typeof(double))
                {
                    OperList[OperPos++] = (double)item;
                    continue;
                }
                TOperator op = (TOperator)item;
                int CurOperPrior = getOperatorPrior(op);
                // Pops while the new operator binds no tighter than the top one. Because of <=,
                // equal priorities reduce left to right, including power: a flat 2^3^2 gives
                // (2^3)^2 = 64. Example: in [8, DIV, 2, SUB, 1], SUB first reduces 8/2 to 4.
                while (CurOperPrior <= PreOperPrior && SavePos > 0)
                {
                    // The top two values are the operands of the top operator, the left one deeper
                    // in the stack.
                    double d1 = OperList[OperPos - 2];
                    double d2 = OperList[OperPos - 1];
                    double d3 = 0;
                    TOperator IOP1 = SaveOper[SavePos - 1];

                    if (IOP1.Equals(TOperator.ADD))
                        d3 = d1 + d2;
                    else if (IOP1.Equals(TOperator.SUB))
                        d3 = d1 - d2;
                    else if (IOP1.Equals(TOperator.MUL))
                        d3 = d1 * d2;
                    else if (IOP1.Equals(TOperator.DIV))
                    {
                        // Division by zero fails the whole evaluation, returning 1.0 with
                        // IsCountable false.
                        if (d2 == 0)
                        {
                            IsCountable = false;
                            return 1.0;
                        }
                        d3 = d1 / d2;
                    }
                    else if (IOP1.Equals(TOperator.POW))
                        d3 = Math.Pow(d1, d2);
                    // Replaces the two operands with their result and pops one operator.
                    OperList[OperPos - 2] = d3;
                    OperPos -= 1;
                    SavePos -= 1;
                    if (SavePos > 0)
                        PreOperPrior = getOperatorPrior(SaveOper[SavePos - 1]);
                    else
                        PreOperPrior = 4;
                }
                // After the reductions, every operator still on the stack binds strictly tighter
                // than the one below it, so the final unwinding respects precedence.
                PreOperPrior = CurOperPrior;
                SaveOper[SavePos] = (TOperator)item;
                SavePos++;
            }
            // Applies the remaining operators from the top of the stack down until one value is
            // left.
            if (SavePos > 0)
            {
                double d3 = 0.0;
                while (SavePos > 0)
                {
                    TOperator IOP1 = SaveOper[SavePos - 1];
                    double d1 = OperList[OperPos - 2];
                    double d2 = OperList[OperPos - 1];
                    if (IOP1.Equals(TOperator.ADD))
                        d3 = d1 + d2;
                    else if (IOP1.Equals(TOperator.SUB))
                        d3 = d1 - d2;
                    else if (IOP1.Equals(TOperator.MUL))
                        d3 = d1 * d2;
                    else if (IOP1.Equals(TOperator.DIV))
                    {
                        if (d2 == 0)
                        {
                            IsCountable = false;
                            return 1.0;
                        }
                        d3 = d1 / d2;
                    }
                    else if (IOP1.Equals(TOperator.POW))
                        d3 = Math.Pow(d1, d2);
                    OperList[OperPos - 2] = d3;
                    OperPos--;
                    SavePos--;
                }
                // IsCountable is left as the caller set it.
                return d3;
            }
            else
            {
                // With no operator, the only entry is a single value, and it is returned directly.
                IsCountable = SuccessFlag;
                return OperList[0];
            }
        }
        /// <summary>
        /// Returns o itself when it is a list, otherwise a one-token list holding o.
        /// </summary>
        private ArrayList AsList(object o)
        {
            if (o is ArrayList)
                return (ArrayList)o;
            ArrayList Ary = new ArrayList();
            Ary.Add(o);
            return Ary;
        }
        #endregion //数式の計算

        #region 演算子
        /// <summary>
        /// Values are boxed into CalcArray alongside doubles, and Calc tells them apart by runtime
        /// type.
        /// </summary>
        private enum TOperator
        {
            ADD, SUB, MUL, DIV, POW
        }
        #endregion //演算子
        #region X座標に対応するY座標が表示領域内か調べる
        /// <summary>
        /// Inclusive range check: a value equal to either bound counts as inside.
        /// </summary>
        private bool InDrawArea(float YMin, float YMax, float Ytest)
        {
            return YMin <= Ytest && Ytest <= YMax;
        }
        #endregion //X座標に対応するY座標が表示領域内か調べる
        #region 描画情報の取得
        /// <summary>
        /// Samples the formula every Step pixels from x pixel 0 to Width; one grid unit of
        /// PixelPerX pixels stands for UnitScale in x. Per sample: the pixel point, whether the
        /// value exists, and false in VarDefine when the line must break before it.
        /// </summary>
        public void GetDrawInfo(int Width, int Height, PointF BasePoint, float Step, double UnitScale, float PixelPerX, float PixelPerY, ref Queue Points, ref Queue Drawable, ref Queue VarDefine)
        {
            // Starts false so that the first sample always gets false in VarDefine, which starts a
            // new line segment.
            bool BeforeCountable = false;
            float BeforeY = 0;
            // px advances by Step while it is at most Width, giving about Width/Step + 1 samples;
            // Step must be positive or the loop never ends.
            for (float px = 0; px <= Width; px += Step)
            {
                bool Countable = false;
                // Pixel to x: with BasePoint.X = 200, PixelPerX = 50 and UnitScale = 1, px = 300
                // gives x = (300 − 200)/50 × 1 = 2.
                double y = CalcMathML((px - BasePoint.X) / PixelPerX * UnitScale, ref Countable);
                // Screen y grows downward, so the value is subtracted: y = 1.5 with BasePoint.Y =
                // 150 and PixelPerY = 50 gives py = 75.
                float py = (float)(BasePoint.Y - y * PixelPerY);
                // NaN or infinite results, for example from Math.Pow or the hyperbolic functions,
                // are treated as undefined like any Calc failure.
                Countable = Countable && !double.IsNaN(y) && !double.IsInfinity(y);
                // Each sample adds exactly one entry to each of the three queues, so they stay
                // aligned by position; the queues are appended to and never cleared here.
                Points.Enqueue(new PointF(px, py));
                Drawable.Enqueue(Countable);
                // A jump of more than the image height between defined samples is a pole.
                VarDefine.Enqueue(BeforeCountable && Math.Abs(py - BeforeY) <= Height);
                BeforeCountable = Countable;
                BeforeY = py;
            }
        }
        #endregion //描画情報の取得
        #region 画像ゲッタ 2006/4/18
        /// <summary>
        /// Returns the Bitmap passed to the constructor.
        /// </summary>
        public Bitmap getImage()
        {
            return Picture;
        }
        #endregion //画像ゲッタ 2006/4/18
    } //end class MathML
} //end namespace Calc
