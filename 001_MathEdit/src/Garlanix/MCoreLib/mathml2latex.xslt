<?xml version="1.0" encoding="utf-8"?>
<!-- MathML to LaTeX. Entities arrive already replaced by their LaTeX text; mover, munder and
     munderover may carry a class naming the LaTeX command of their accent, brace or arrow. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
	<xsl:output method="text" encoding="utf-8"/>
	<xsl:strip-space elements="*"/>

	<xsl:template match="*[local-name()='math']">
		<xsl:choose>
			<xsl:when test="@display='block' or @mode='display'">
				<xsl:text>\[</xsl:text><xsl:apply-templates/><xsl:text>\]</xsl:text>
			</xsl:when>
			<xsl:otherwise>
				<xsl:text>$</xsl:text><xsl:apply-templates/><xsl:text>$</xsl:text>
			</xsl:otherwise>
		</xsl:choose>
	</xsl:template>

	<xsl:template match="*[local-name()='p' or local-name()='div' or local-name()='h1' or local-name()='h2' or local-name()='h3' or local-name()='br']">
		<xsl:apply-templates/><xsl:text>&#10;&#10;</xsl:text>
	</xsl:template>

	<xsl:template match="*[local-name()='mi']">
		<xsl:choose>
			<xsl:when test="@mathvariant='bold'">
				<xsl:text>\mathbf{</xsl:text><xsl:apply-templates/><xsl:text>}</xsl:text>
			</xsl:when>
			<xsl:when test="string-length(normalize-space(.)) &gt; 1 and not(starts-with(normalize-space(.), '\'))">
				<xsl:text>\mathrm{</xsl:text><xsl:apply-templates/><xsl:text>}</xsl:text>
			</xsl:when>
			<xsl:otherwise><xsl:apply-templates/></xsl:otherwise>
		</xsl:choose>
	</xsl:template>

	<xsl:template match="*[local-name()='mtext' or local-name()='ms']">
		<xsl:text>\mbox{</xsl:text><xsl:apply-templates/><xsl:text>}</xsl:text>
	</xsl:template>

	<xsl:template match="*[local-name()='mspace']">
		<xsl:text>\ </xsl:text>
	</xsl:template>

	<xsl:template match="*[local-name()='none' or local-name()='mprescripts' or local-name()='annotation' or local-name()='annotation-xml']"/>

	<xsl:template match="*[local-name()='semantics']">
		<xsl:apply-templates select="*[1]"/>
	</xsl:template>

	<xsl:template match="*[local-name()='maction']">
		<xsl:choose>
			<xsl:when test="@selection"><xsl:apply-templates select="*[position()=current()/@selection]"/></xsl:when>
			<xsl:otherwise><xsl:apply-templates select="*[1]"/></xsl:otherwise>
		</xsl:choose>
	</xsl:template>

	<xsl:template match="*[local-name()='mphantom']">
		<xsl:text>\phantom{</xsl:text><xsl:apply-templates/><xsl:text>}</xsl:text>
	</xsl:template>

	<xsl:template match="*[local-name()='mfrac']">
		<xsl:choose>
			<xsl:when test="@bevelled='true'">
				<xsl:text>{</xsl:text><xsl:apply-templates select="*[1]"/><xsl:text>}/{</xsl:text><xsl:apply-templates select="*[2]"/><xsl:text>}</xsl:text>
			</xsl:when>
			<xsl:when test="@linethickness='0' or @linethickness='0px'">
				<xsl:text>\genfrac{}{}{0pt}{}{</xsl:text><xsl:apply-templates select="*[1]"/><xsl:text>}{</xsl:text><xsl:apply-templates select="*[2]"/><xsl:text>}</xsl:text>
			</xsl:when>
			<xsl:otherwise>
				<xsl:text>\frac{</xsl:text><xsl:apply-templates select="*[1]"/><xsl:text>}{</xsl:text><xsl:apply-templates select="*[2]"/><xsl:text>}</xsl:text>
			</xsl:otherwise>
		</xsl:choose>
	</xsl:template>

	<xsl:template match="*[local-name()='msqrt']">
		<xsl:text>\sqrt{</xsl:text><xsl:apply-templates/><xsl:text>}</xsl:text>
	</xsl:template>

	<xsl:template match="*[local-name()='mroot']">
		<xsl:text>\sqrt[</xsl:text><xsl:apply-templates select="*[2]"/><xsl:text>]{</xsl:text><xsl:apply-templates select="*[1]"/><xsl:text>}</xsl:text>
	</xsl:template>

	<xsl:template match="*[local-name()='msup']">
		<xsl:text>{</xsl:text><xsl:apply-templates select="*[1]"/><xsl:text>}^{</xsl:text><xsl:apply-templates select="*[2]"/><xsl:text>}</xsl:text>
	</xsl:template>

	<xsl:template match="*[local-name()='msub']">
		<xsl:text>{</xsl:text><xsl:apply-templates select="*[1]"/><xsl:text>}_{</xsl:text><xsl:apply-templates select="*[2]"/><xsl:text>}</xsl:text>
	</xsl:template>

	<xsl:template match="*[local-name()='msubsup']">
		<xsl:text>{</xsl:text><xsl:apply-templates select="*[1]"/><xsl:text>}_{</xsl:text><xsl:apply-templates select="*[2]"/><xsl:text>}^{</xsl:text><xsl:apply-templates select="*[3]"/><xsl:text>}</xsl:text>
	</xsl:template>

	<xsl:template match="*[local-name()='mmultiscripts']">
		<xsl:for-each select="*[local-name()='mprescripts']/following-sibling::*[position() mod 2 = 1]">
			<xsl:text>{}_{</xsl:text><xsl:apply-templates select="."/><xsl:text>}^{</xsl:text><xsl:apply-templates select="following-sibling::*[1]"/><xsl:text>}</xsl:text>
		</xsl:for-each>
		<xsl:text>{</xsl:text><xsl:apply-templates select="*[1]"/><xsl:text>}</xsl:text>
		<xsl:for-each select="*[position() &gt; 1 and position() mod 2 = 0 and not(preceding-sibling::*[local-name()='mprescripts']) and local-name()!='mprescripts']">
			<xsl:text>_{</xsl:text><xsl:apply-templates select="."/><xsl:text>}^{</xsl:text><xsl:apply-templates select="following-sibling::*[1]"/><xsl:text>}</xsl:text>
		</xsl:for-each>
	</xsl:template>

	<!-- an extensible arrow: the script is its label -->
	<xsl:template match="*[(local-name()='mover' or local-name()='munder' or local-name()='munderover') and starts-with(@class, 'x')]" priority="1">
		<xsl:text>\</xsl:text><xsl:value-of select="@class"/>
		<xsl:if test="local-name()!='mover'">
			<xsl:text>[</xsl:text><xsl:apply-templates select="*[2]"/><xsl:text>]</xsl:text>
		</xsl:if>
		<xsl:text>{</xsl:text>
		<xsl:choose>
			<xsl:when test="local-name()='mover'"><xsl:apply-templates select="*[2]"/></xsl:when>
			<xsl:when test="local-name()='munderover'"><xsl:apply-templates select="*[3]"/></xsl:when>
		</xsl:choose>
		<xsl:text>}</xsl:text>
	</xsl:template>

	<!-- an accent, line or brace over or under the base; munderover joins both as over_under -->
	<xsl:template match="*[(local-name()='mover' or local-name()='munder' or local-name()='munderover') and @class and not(starts-with(@class, 'x'))]" priority="1">
		<xsl:variable name="over" select="substring-before(concat(@class, '_'), '_')"/>
		<xsl:variable name="under">
			<xsl:choose>
				<xsl:when test="local-name()='munderover'"><xsl:value-of select="substring-after(@class, '_')"/></xsl:when>
				<xsl:when test="local-name()='munder'"><xsl:value-of select="@class"/></xsl:when>
			</xsl:choose>
		</xsl:variable>
		<xsl:if test="$under!=''"><xsl:text>\</xsl:text><xsl:value-of select="$under"/><xsl:text>{</xsl:text></xsl:if>
		<xsl:if test="$over!='' and local-name()!='munder'"><xsl:text>\</xsl:text><xsl:value-of select="$over"/><xsl:text>{</xsl:text></xsl:if>
		<xsl:apply-templates select="*[1]"/>
		<xsl:if test="$over!='' and local-name()!='munder'"><xsl:text>}</xsl:text></xsl:if>
		<xsl:if test="$under!=''"><xsl:text>}</xsl:text></xsl:if>
	</xsl:template>

	<xsl:template match="*[local-name()='mover']">
		<xsl:text>\overset{</xsl:text><xsl:apply-templates select="*[2]"/><xsl:text>}{</xsl:text><xsl:apply-templates select="*[1]"/><xsl:text>}</xsl:text>
	</xsl:template>

	<xsl:template match="*[local-name()='munder']">
		<xsl:choose>
			<xsl:when test="local-name(*[1])='mo'">
				<xsl:apply-templates select="*[1]"/><xsl:text>_{</xsl:text><xsl:apply-templates select="*[2]"/><xsl:text>}</xsl:text>
			</xsl:when>
			<xsl:otherwise>
				<xsl:text>\underset{</xsl:text><xsl:apply-templates select="*[2]"/><xsl:text>}{</xsl:text><xsl:apply-templates select="*[1]"/><xsl:text>}</xsl:text>
			</xsl:otherwise>
		</xsl:choose>
	</xsl:template>

	<xsl:template match="*[local-name()='munderover']">
		<xsl:choose>
			<xsl:when test="local-name(*[1])='mo'">
				<xsl:apply-templates select="*[1]"/><xsl:text>_{</xsl:text><xsl:apply-templates select="*[2]"/><xsl:text>}^{</xsl:text><xsl:apply-templates select="*[3]"/><xsl:text>}</xsl:text>
			</xsl:when>
			<xsl:otherwise>
				<xsl:text>\overset{</xsl:text><xsl:apply-templates select="*[3]"/><xsl:text>}{\underset{</xsl:text><xsl:apply-templates select="*[2]"/><xsl:text>}{</xsl:text><xsl:apply-templates select="*[1]"/><xsl:text>}}</xsl:text>
			</xsl:otherwise>
		</xsl:choose>
	</xsl:template>

	<xsl:template name="fence">
		<xsl:param name="c"/>
		<xsl:choose>
			<xsl:when test="$c=''">.</xsl:when>
			<xsl:when test="$c='{'">\{</xsl:when>
			<xsl:when test="$c='}'">\}</xsl:when>
			<xsl:when test="$c='&#x2329;' or $c='&#x27E8;' or $c='&lt;'">\langle </xsl:when>
			<xsl:when test="$c='&#x232A;' or $c='&#x27E9;' or $c='&gt;'">\rangle </xsl:when>
			<xsl:when test="$c='&#x2016;'">\| </xsl:when>
			<xsl:otherwise><xsl:value-of select="$c"/></xsl:otherwise>
		</xsl:choose>
	</xsl:template>

	<xsl:template match="*[local-name()='mfenced']">
		<xsl:variable name="separators">
			<xsl:choose>
				<xsl:when test="@separators"><xsl:value-of select="translate(@separators, ' ', '')"/></xsl:when>
				<xsl:otherwise>,</xsl:otherwise>
			</xsl:choose>
		</xsl:variable>
		<xsl:text>\left</xsl:text>
		<xsl:call-template name="fence">
			<xsl:with-param name="c"><xsl:choose><xsl:when test="@open"><xsl:value-of select="@open"/></xsl:when><xsl:otherwise>(</xsl:otherwise></xsl:choose></xsl:with-param>
		</xsl:call-template>
		<xsl:for-each select="*">
			<xsl:if test="position() &gt; 1 and string-length($separators) &gt; 0">
				<xsl:choose>
					<xsl:when test="position() - 1 &lt;= string-length($separators)"><xsl:value-of select="substring($separators, position() - 1, 1)"/></xsl:when>
					<xsl:otherwise><xsl:value-of select="substring($separators, string-length($separators), 1)"/></xsl:otherwise>
				</xsl:choose>
			</xsl:if>
			<xsl:apply-templates select="."/>
		</xsl:for-each>
		<xsl:text>\right</xsl:text>
		<xsl:call-template name="fence">
			<xsl:with-param name="c"><xsl:choose><xsl:when test="@close"><xsl:value-of select="@close"/></xsl:when><xsl:otherwise>)</xsl:otherwise></xsl:choose></xsl:with-param>
		</xsl:call-template>
	</xsl:template>

	<xsl:template match="*[local-name()='menclose']">
		<xsl:choose>
			<xsl:when test="@notation='radical'"><xsl:text>\sqrt{</xsl:text><xsl:apply-templates/><xsl:text>}</xsl:text></xsl:when>
			<xsl:when test="@notation='box' or @notation='roundedbox' or @notation='circle'"><xsl:text>\boxed{</xsl:text><xsl:apply-templates/><xsl:text>}</xsl:text></xsl:when>
			<xsl:when test="@notation='top'"><xsl:text>\overline{</xsl:text><xsl:apply-templates/><xsl:text>}</xsl:text></xsl:when>
			<xsl:when test="@notation='bottom'"><xsl:text>\underline{</xsl:text><xsl:apply-templates/><xsl:text>}</xsl:text></xsl:when>
			<xsl:otherwise><xsl:apply-templates/></xsl:otherwise>
		</xsl:choose>
	</xsl:template>

	<xsl:template match="*[local-name()='mtable']">
		<xsl:text>\begin{array}{</xsl:text>
		<xsl:for-each select="*[1]/*[local-name()='mtd'][not(parent::*[local-name()='mlabeledtr']) or position() &gt; 1]">c</xsl:for-each>
		<xsl:text>}</xsl:text>
		<xsl:for-each select="*">
			<xsl:for-each select="*[local-name()='mtd'][not(parent::*[local-name()='mlabeledtr']) or position() &gt; 1]">
				<xsl:if test="position() &gt; 1"><xsl:text> &amp; </xsl:text></xsl:if>
				<xsl:apply-templates select="."/>
			</xsl:for-each>
			<xsl:if test="position() != last()"><xsl:text> \\ </xsl:text></xsl:if>
		</xsl:for-each>
		<xsl:text>\end{array}</xsl:text>
	</xsl:template>
</xsl:stylesheet>
