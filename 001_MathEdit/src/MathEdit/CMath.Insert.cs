using System;
using System.Xml;

using MathEdit.Node;
using MathEdit.Types;

namespace MathEdit
{
	public partial class CMath : MathEdit.CMath_Core
	{
		private const string MATH_START = "<math xmlns='http://www.w3.org/1998/Math/MathML'>";
		private const string MATH_END = "</math>";

		#region XML fragments

		/// <summary>
		/// Inserts a fragment at the caret as one undo step. A select or selectRight attribute in
		/// the fragment tells where the caret goes afterwards.
		/// </summary>
		public void insertXMLFragment(string sXML)
		{
			insertXMLFragment(true, sXML, false);
		}

		public void insertXMLFragment(bool bOnInsert, string sXML)
		{
			insertXMLFragment(bOnInsert, sXML, false);
		}

		public void insertXMLFragment(bool bOnInsert, string sXML, bool bPaste)
		{
			bool bUpdateNumbering = false;
			_insertXMLFragment(bOnInsert, sXML, bPaste, ref bUpdateNumbering);
			if (CORE_ApplicationMode == enumApplicationMode.HTML)
			{
				SetRenderState_Changed(CORE_SelectedNode);
				if (bUpdateNumbering)
				{
					Update_SectionNumbering();
				}
			}
			SEND_EVENT_AfterInsert(enumInsertMethod.InsertXmlFragment);
		}

		/// <summary>
		/// Parses a fragment with the entity declarations it needs and returns its root element.
		/// </summary>
		private XmlNode loadXMLNode(string sXML, XmlDocument xmlDoc)
		{
			string sOut = "";
			if (CORE_MathMLEntityManager.convertBasicOperators(sXML, ref sOut) == false)
			{
				sOut = sXML;
			}
			string sDeclarations = CORE_MathMLEntityManager.getEntityDeclarations(sOut);
			xmlDoc.LoadXml(sDeclarations + sOut);
			return xmlDoc.DocumentElement;
		}

		/// <summary>
		/// A new empty node of the given tag, typed from the type collection.
		/// </summary>
		public CNode CreateNode(string sTag)
		{
			CNode node = new CNode(sTag);
			node.mType = CORE_Types.getTypeByXMLTag(sTag);
			if (node.mType.Namespace == enumNamespace.html)
			{
				node.namespaceURI = CORE_HTMLNamespace;
			}
			else
			{
				node.namespaceURI = CORE_MathMLNamespace;
			}
			return node;
		}

		private CNode new_mrow_Node()
		{
			return CreateNode("mrow");
		}

		/// <summary>
		/// The MathML of one node and its subtree, without selection marks.
		/// </summary>
		private string getNodeXML(CNode node)
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml("<root/>");
			bool bVirtualEntity = false;
			node.saveToXML(xmlDoc, xmlDoc.DocumentElement, CORE_Entities, "UTF-8", "", ref bVirtualEntity);
			return xmlDoc.DocumentElement.InnerXml;
		}

		/// <summary>
		/// Whether a math template can go in at the caret: in MathML mode anywhere in the formula,
		/// in HTML mode only inside math or a paragraph.
		/// </summary>
		private bool CheckInsert()
		{
			CNode node = getSelectedNode();
			if (node == null || node.mType == null)
			{
				return false;
			}
			if (CORE_ApplicationMode == enumApplicationMode.HTML)
			{
				return (node.level >= 2 && (MathEnvironment || IsHTMLParagraphLikeNode_or_TD(node) || IsHTMLParagraphLikeNode_or_TD(node.parentNode)));
			}
			return CheckInsert_MathMLMode();
		}

		/// <summary>
		/// In MathML mode the caret has to be on a node below the root; the multiline table itself
		/// takes no content.
		/// </summary>
		private bool CheckInsert_MathMLMode()
		{
			CNode node = getSelectedNode();
			if (node == null || node.mType == null || node.level < 1 || node.bDeleted)
			{
				return false;
			}
			if (node.level == 1 && node.mType.MathML_Type == enumType.m_table && node.Class == "multiline")
			{
				return false;
			}
			return true;
		}

		#endregion

		#region Templates

		public void insertBigCup_SubSup()
		{
			insertXMLFragment(MATH_START + "<msubsup><mo>&bigcup;</mo><mrow select='true'/><mrow/></msubsup>" + MATH_END);
		}

		public void insertBigCup_Sub()
		{
			insertXMLFragment(MATH_START + "<msub><mo>&bigcup;</mo><mrow select='true'/></msub>" + MATH_END);
		}

		public void insertBigCup()
		{
			insertXMLFragment(MATH_START + "<mo selectRight=\"True\">&bigcup;</mo>" + MATH_END);
		}

		/// <summary>
		/// A big operator given by entity name: plain, with under and over limits, with under
		/// limit, or with sub and sup scripts; the first limit takes the caret.
		/// </summary>
		private void insertBigOperator(string sEntity, string sForm)
		{
			string sOp = "&" + sEntity + ";";
			switch (sForm)
			{
				case "UnderOver":
					insertXMLFragment(MATH_START + "<munderover><mo moveablelimits=\"false\">" + sOp + "</mo><mrow select='true'/><mrow/></munderover>" + MATH_END);
					break;
				case "Under":
					insertXMLFragment(MATH_START + "<munder><mo moveablelimits=\"false\">" + sOp + "</mo><mrow select='true'/></munder>" + MATH_END);
					break;
				case "SubSup":
					insertXMLFragment(MATH_START + "<msubsup><mo>" + sOp + "</mo><mrow select='true'/><mrow/></msubsup>" + MATH_END);
					break;
				case "Sub":
					insertXMLFragment(MATH_START + "<msub><mo>" + sOp + "</mo><mrow select='true'/></msub>" + MATH_END);
					break;
				default:
					insertXMLFragment(MATH_START + "<mo selectRight=\"True\">" + sOp + "</mo>" + MATH_END);
					break;
			}
		}

		public void insertInt_UnderOver()				{ insertBigOperator("int", "UnderOver"); }
		public void insertInt_Under()					{ insertBigOperator("int", "Under"); }
		public void insertInt_SubSup()					{ insertBigOperator("int", "SubSup"); }
		public void insertInt_Sub()						{ insertBigOperator("int", "Sub"); }
		public void insertInt()							{ insertBigOperator("int", ""); }
		public void insertInt_Contour()					{ insertBigOperator("conint", ""); }
		public void insertInt_Contour_Under()			{ insertBigOperator("conint", "Under"); }
		public void insertInt_Contour_Sub()				{ insertBigOperator("conint", "Sub"); }
		public void insertInt_Surface()					{ insertBigOperator("Conint", ""); }
		public void insertInt_Surface_Under()			{ insertBigOperator("Conint", "Under"); }
		public void insertInt_Surface_Sub()				{ insertBigOperator("Conint", "Sub"); }
		public void insertInt_Volume()					{ insertBigOperator("Cconint", ""); }
		public void insertInt_Volume_Under()			{ insertBigOperator("Cconint", "Under"); }
		public void insertInt_Volume_Sub()				{ insertBigOperator("Cconint", "Sub"); }
		public void insertInt_Double()					{ insertBigOperator("Int", ""); }
		public void insertInt_Double_Under()			{ insertBigOperator("Int", "Under"); }
		public void insertInt_Double_Sub()				{ insertBigOperator("Int", "Sub"); }
		public void insertInt_Tripple()					{ insertBigOperator("tint", ""); }
		public void insertInt_Tripple_Under()			{ insertBigOperator("tint", "Under"); }
		public void insertInt_Tripple_Sub()				{ insertBigOperator("tint", "Sub"); }
		public void insertInt_Clockwise()				{ insertBigOperator("cwconint", ""); }
		public void insertInt_Clockwise_Under()			{ insertBigOperator("cwconint", "Under"); }
		public void insertInt_Clockwise_Sub()			{ insertBigOperator("cwconint", "Sub"); }
		public void insertInt_Anticlockwise()			{ insertBigOperator("awconint", ""); }
		public void insertInt_Anticlockwise_Under()		{ insertBigOperator("awconint", "Under"); }
		public void insertInt_Anticlockwise_Sub()		{ insertBigOperator("awconint", "Sub"); }

		public void insertMUnder()
		{
			insertXMLFragment(MATH_START + "<munder><mrow select='true'/><mrow/></munder>" + MATH_END);
		}

		public void insertMOver()
		{
			insertXMLFragment(MATH_START + "<mover><mrow select='true'/><mrow/></mover>" + MATH_END);
		}

		public void insertMUnderOver()
		{
			insertXMLFragment(MATH_START + "<munderover><mrow select='true'/><mrow/><mrow/></munderover>" + MATH_END);
		}

		/// <summary>
		/// An accent by entity name over an empty base that takes the caret.
		/// </summary>
		public void insertAccent(string sEntity)
		{
			insertXMLFragment(MATH_START + "<mover accent=\"true\"><mrow select='true'/><mo>&" + sEntity + ";</mo></mover>" + MATH_END);
		}

		public void insertUnderAccent(string sEntity)
		{
			insertXMLFragment(MATH_START + "<munder accentunder=\"true\"><mrow select='true'/><mo>&" + sEntity + ";</mo></munder>" + MATH_END);
		}

		public void insertPrime(string sEntity)
		{
			insertXMLFragment(MATH_START + "<msup><mrow select='true'/><mo>&" + sEntity + ";</mo></msup>" + MATH_END);
		}

		public void insertSquareRoot()
		{
			insertXMLFragment(MATH_START + "<msqrt><mrow select='true'/></msqrt>" + MATH_END);
		}

		/// <summary>
		/// The radicand takes the caret, the index is the second, empty mrow.
		/// </summary>
		public void insertRoot()
		{
			insertXMLFragment(MATH_START + "<mroot><mrow select='true'/><mrow/></mroot>" + MATH_END);
		}

		/// <summary>
		/// A bracket pair by entity name around an empty row that takes the caret.
		/// </summary>
		public void insertBrackets(string sEntityName_Left, string sEntityName_Right, bool bStretchy)
		{
			string sStretchy = "";
			if (bStretchy == false)
			{
				sStretchy = " stretchy=\"false\"";
			}
			insertXMLFragment(MATH_START + "<mrow><mo" + sStretchy + ">&" + sEntityName_Left + ";</mo><mrow select='true'/><mo" + sStretchy + ">&" + sEntityName_Right + ";</mo></mrow>" + MATH_END);
		}

		/// <summary>
		/// A bracket pair given as characters or entity references; StretchyBrackets decides
		/// whether they grow with their content.
		/// </summary>
		public void insertBrackets(string sCharL, string sCharR)
		{
			string sStretchy = "";
			if (StretchyBrackets == false)
			{
				sStretchy = " stretchy=\"false\"";
			}
			insertXMLFragment(MATH_START + "<mrow><mo" + sStretchy + ">" + sCharL + "</mo><mrow select='true'/><mo" + sStretchy + ">" + sCharR + "</mo></mrow>" + MATH_END);
		}

		public void insertBrackets_Ceil()
		{
			insertBrackets("lceil", "rceil", StretchyBrackets);
		}

		public void insertBrackets_Floor()
		{
			insertBrackets("lfloor", "rfloor", StretchyBrackets);
		}

		public void insertSubscript()
		{
			insertXMLFragment(MATH_START + "<msub><mrow select='true'/><mrow/></msub>" + MATH_END);
		}

		public void insertSuperscript()
		{
			insertXMLFragment(MATH_START + "<msup><mrow select='true'/><mrow/></msup>" + MATH_END);
		}

		public void insertSubSupscript()
		{
			insertXMLFragment(MATH_START + "<msubsup><mrow select='true'/><mrow/><mrow/></msubsup>" + MATH_END);
		}

		/// <summary>
		/// Prescripts: 1 a presubscript, 2 a presuperscript, 3 both.
		/// </summary>
		public void insertPrescripts1()
		{
			insertXMLFragment(MATH_START + "<mmultiscripts><mrow select='true'/><mprescripts/><mrow/><none/></mmultiscripts>" + MATH_END);
		}

		public void insertPrescripts2()
		{
			insertXMLFragment(MATH_START + "<mmultiscripts><mrow select='true'/><mprescripts/><none/><mrow/></mmultiscripts>" + MATH_END);
		}

		public void insertPrescripts3()
		{
			insertXMLFragment(MATH_START + "<mmultiscripts><mrow select='true'/><mprescripts/><mrow/><mrow/></mmultiscripts>" + MATH_END);
		}

		#endregion

		#region Scripts on the selection

		public bool insertExponent()
		{
			return insertScript("msup", 1, enumInsert.Math_Exponent, enumInsertMethod.InsertExponent);
		}

		public bool insertIndex()
		{
			return insertScript("msub", 1, enumInsert.Math_Index, enumInsertMethod.InsertIndex);
		}

		public bool insertExponent_and_Index()
		{
			return insertScript("msubsup", 2, enumInsert.Math_Exponent, enumInsertMethod.InsertIndexAndExponent);
		}

		/// <summary>
		/// Puts scripts on what stands left of the caret, or on the selection: that content becomes
		/// the base and the first script takes the caret. With nothing to the left the base is an
		/// empty row that takes the caret.
		/// </summary>
		private bool insertScript(string sTag, int nScripts, enumInsert InsertCode, enumInsertMethod InsertMethod)
		{
			if (MathEnvironment == false || CheckInsert() == false)
			{
				return false;
			}
			try
			{
				string sBase = "";
				CNode baseNode = null;
				CNode node = null;
				if (MultiSelect)
				{
					CSelection_Collection SC = getSelectedNodes();
					XmlDocument xmlDoc = new XmlDocument();
					bool bConvert = false;
					if (SC != null && copy_from_SelectionCollection(xmlDoc, SC, false, ref bConvert) && xmlDoc.DocumentElement != null)
					{
						sBase = xmlDoc.DocumentElement.InnerXml;
					}
					OnInsert(InsertCode);
					delete();
				}
				else
				{
					OnInsert(InsertCode);
					node = getSelectedNode();
					bool bSplitted = false;
					if (IsEditableText(node))
					{
						node = splitTextNode(node, ref bSplitted);
						if (bSplitted)
						{
							node = node.previousSibling;
							_selectNode(node, true, false, true);
						}
					}
					if (node.caretRight && !(node.mType.MathML_Type == enumType.m_row && !node.hasChildNodes()))
					{
						baseNode = node;
					}
					else if (node.caret == 0 && node.previousSibling != null && node.previousSibling.bVisible)
					{
						baseNode = node.previousSibling;
					}
					if (baseNode != null && (baseNode.mType.Namespace != enumNamespace.mathML || isMathElement(baseNode)))
					{
						baseNode = null;
					}
					if (baseNode != null)
					{
						sBase = getNodeXML(baseNode);
						_selectNode(baseNode, true, false, true);
					}
				}

				string sXML = "<" + sTag + ">";
				if (sBase.Length > 0)
				{
					sXML += "<mrow>" + sBase + "</mrow><mrow select='true'/>";
				}
				else
				{
					sXML += "<mrow select='true'/><mrow/>";
				}
				if (nScripts > 1)
				{
					sXML += "<mrow/>";
				}
				sXML += "</" + sTag + ">";

				insertXMLFragment(false, MATH_START + sXML + MATH_END);
				if (baseNode != null)
				{
					CNode selected = CORE_SelectedNode;
					deleteNode(baseNode, false, false);
					_selectNode(selected, false, true, true);
				}
				SetRenderState_Changed(CORE_SelectedNode);
				SEND_EVENT_AfterInsert(InsertMethod);
				return true;
			}
			catch { }
			return false;
		}

		#endregion

		#region Typed keys

		/// <summary>
		/// A typed character: digits become mn (and extend a number the caret stands in), letters
		/// mi, everything else mo; inside mtext or ms the character joins the text. In Greek mode
		/// letters are taken as the Greek letter on the same key.
		/// </summary>
		public bool insertKey(char c, bool bGreekMode)
		{
			CNode node = getSelectedNode();
			if (node == null || node.mType == null || char.IsControl(c))
			{
				return false;
			}
			try
			{
				if (MultiSelect == false && IsEditableText(node))
				{
					enumType type = node.mType.MathML_Type;
					bool bIntoText = (type == enumType.m_text || type == enumType.m_literal ||
									  type == enumType.bradato_word ||
									  (type == enumType.m_num && (char.IsDigit(c) || (c == '.' && node.text.IndexOf('.') == -1))));
					if (bIntoText && node.text != null)
					{
						OnInsert(enumInsert.Insert_Key);
						int caret = node.caret;
						if (caret > node.text.Length)
						{
							caret = node.text.Length;
						}
						node.text = node.text.Insert(caret, c.ToString());
						node.caret = caret + 1;
						node._caretPix = 0;
						SetRenderState_Changed(node);
						ChangedSinceLoad = true;
						SEND_EVENT_AfterInsert(enumInsertMethod.InsertKey);
						return true;
					}
				}
				if (MathEnvironment == false)
				{
					return insertKey_Text(node, c);
				}

				string sXML = "";
				if (char.IsDigit(c))
				{
					sXML = "<mn selectRight='true'>" + c + "</mn>";
				}
				else if (char.IsLetter(c))
				{
					string sGreek = "";
					if (bGreekMode)
					{
						sGreek = getGreekEntity(c);
					}
					if (sGreek.Length > 0)
					{
						sXML = "<mi selectRight='true'" + (char.IsUpper(c) ? " mathvariant=\"normal\"" : "") + ">&" + sGreek + ";</mi>";
					}
					else if (bGreekMode && char.IsUpper(c))
					{
						sXML = "<mi selectRight='true' mathvariant=\"normal\">" + c + "</mi>";
					}
					else
					{
						sXML = "<mi selectRight='true'>" + c + "</mi>";
					}
				}
				else
				{
					string sText = c.ToString();
					switch (c)
					{
						case '&': sText = "&amp;"; break;
						case '<': sText = "&lt;"; break;
						case '>': sText = "&gt;"; break;
						case '-': sText = "&minus;"; break;
					}
					string sStretchy = "";
					if ((c == '(' || c == ')' || c == '[' || c == ']' || c == '{' || c == '}' || c == '|') && StretchyBrackets == false)
					{
						sStretchy = " stretchy=\"false\"";
					}
					sXML = "<mo selectRight='true'" + sStretchy + ">" + sText + "</mo>";
				}

				OnInsert(enumInsert.Insert_Key);
				insertXMLFragment(false, MATH_START + sXML + MATH_END);
				ChangedSinceLoad = true;
				SEND_EVENT_AfterInsert(enumInsertMethod.InsertKey);
				return true;
			}
			catch { }
			return false;
		}

		/// <summary>
		/// In text outside math a character that does not extend a word starts a new word at the
		/// caret.
		/// </summary>
		private bool insertKey_Text(CNode node, char c)
		{
			CNode word = CreateNode("word");
			word.text = c.ToString();
			bool bLinked = false;
			OnInsert(enumInsert.Insert_Key);
			if (IsHTMLParagraphLikeNode_or_TD(node) && !node.hasChildNodes())
			{
				bLinked = node.appendChild(word);
			}
			else if (IsHTMLParagraphLikeNode_or_TD(node.parentNode))
			{
				bLinked = node.caretRight ? node.insertAfter(word) : node.insertBefore(word);
			}
			if (!bLinked)
			{
				return false;
			}
			selectNode(word, true);
			SetRenderState_Changed(word);
			ChangedSinceLoad = true;
			SEND_EVENT_AfterInsert(enumInsertMethod.InsertKey);
			return true;
		}

		/// <summary>
		/// The Greek letter on a Latin key, as entity name; capitals that look Latin have none.
		/// </summary>
		private string getGreekEntity(char c)
		{
			string sSmall = "abgdezhqiklmnxoprstufcyw";
			string[] aSmall = { "alpha", "beta", "gamma", "delta", "epsilon", "zeta", "eta", "theta", "iota", "kappa", "lambda", "mu", "nu", "xi", "omicron", "pi", "rho", "sigma", "tau", "upsilon", "phi", "chi", "psi", "omega" };
			int i = sSmall.IndexOf(char.ToLower(c));
			if (i == -1)
			{
				return "";
			}
			if (char.IsLower(c))
			{
				return aSmall[i];
			}
			switch (c)
			{
				case 'G': return "Gamma";
				case 'D': return "Delta";
				case 'Q': return "Theta";
				case 'L': return "Lambda";
				case 'X': return "Xi";
				case 'P': return "Pi";
				case 'S': return "Sigma";
				case 'U': return "Upsilon";
				case 'F': return "Phi";
				case 'Y': return "Psi";
				case 'W': return "Omega";
			}
			return "";
		}

		/// <summary>
		/// A space in math is a thin mspace; in text it separates words.
		/// </summary>
		public bool insertSpace()
		{
			if (MathEnvironment)
			{
				OnInsert(enumInsert.Text_Space);
				insertXMLFragment(false, MATH_START + "<mspace width=\"thinmathspace\" selectRight='true'/>" + MATH_END);
				SEND_EVENT_AfterInsert(enumInsertMethod.InsertSpace);
				return true;
			}
			CNode node = getSelectedNode();
			if (node != null && IsEditableText(node) && node.text != null)
			{
				OnInsert(enumInsert.Text_Space);
				bool bSplitted = false;
				CNode right = splitTextNode(node, ref bSplitted);
				CNode space = CreateNode("whiteSpace");
				if (bSplitted || node.caretRight)
				{
					(bSplitted ? right.previousSibling : node).insertAfter(space);
				}
				else
				{
					node.insertBefore(space);
				}
				selectNode(space, true);
				SetRenderState_Changed(space);
				SEND_EVENT_AfterInsert(enumInsertMethod.InsertSpace);
				return true;
			}
			return false;
		}

		public bool insertVeryThinMathSpace()
		{
			if (MathEnvironment == false)
			{
				return false;
			}
			OnInsert(enumInsert.Text_Space);
			insertXMLFragment(false, MATH_START + "<mspace width=\"verythinmathspace\" selectRight='true'/>" + MATH_END);
			SEND_EVENT_AfterInsert(enumInsertMethod.InsertSpace);
			return true;
		}

		/// <summary>
		/// Toggles stretchy on the operator at the caret.
		/// </summary>
		public void ToggleStretchy()
		{
			CNode node = getSelectedNode();
			if (node == null || node.mType == null || node.mType.MathML_Type != enumType.m_op)
			{
				return;
			}
			OnInsert(enumInsert.Math_ToggleStretchy);
			if (node.mAttributes == null)
			{
				node.mAttributes = new CAttributeList();
			}
			if (node.getNamedAttribute("stretchy") == "false")
			{
				node.mAttributes.setAttribute("stretchy", "true");
			}
			else
			{
				node.mAttributes.setAttribute("stretchy", "false");
			}
			SetRenderState_Changed(node);
			CORE_RenderMode = enumRenderMode.complete;
		}

		#endregion
	}
}
