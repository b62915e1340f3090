/*
 * Keeps the catalogue of theorem environments for a document and serializes it to and from a
 * TheoremEnvironments XML element. Construction fills it with built-in entries keyed by their
 * upper-case names. Entries live in two parallel stores: a hashtable for lookup by name, and an
 * array list that keeps insertion order for index access, serialization and counter resets.
 * Loading XML only changes the settings of entries already present and never adds, removes or
 * renames one. Writing against a reference collection emits only the entries whose settings
 * differ, matched by name, and only the differing attributes of each.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;

namespace Garlanix.SciWriter_DocumentProperties
{
	public class CTheoremEnvironments
	{
		/// <summary>
		/// May be null when the parameterless constructor is used; the Xml setter checks it before
		/// firing.
		/// </summary>
		public CSciWriter_DocumentProperties m_DocumentProperties;

		/// <summary>
		/// Maps each key to its entry. Add fills this and list together so both hold the same
		/// entries.
		/// </summary>
		Hashtable list_hash = null;
		ArrayList list = null;
		/// <summary>
		/// Collection-wide counter, separate from each entry's own Counter; Reset_Counters clears
		/// both.
		/// </summary>
		int m_Counter = 0;
		
		public CTheoremEnvironments(
			CSciWriter_DocumentProperties DocumentProperties)
		{
			this._create(DocumentProperties);
		}

		public CTheoremEnvironments()
		{
			this._create(null);
		}

		/// <summary>
		/// Both constructors come here, so every instance starts with the same built-in set in the
		/// same order. Each entry's arguments are name, class name, caption, postfix, numbered,
		/// editable, italic text, bold caption, italic caption, is-theorem. For example, PROOF is
		/// unnumbered, with upright text and an italic, non-bold caption.
		/// </summary>
		void _create(CSciWriter_DocumentProperties DocumentProperties)
		{
			m_DocumentProperties = DocumentProperties;
			list_hash = new Hashtable();
			list = new ArrayList();

		// Keys are the entry names in upper case, which is the form the name indexer looks up
		// after trimming and upper-casing.
		this.Add(
			"ACKNOWLEDGEMENT", 
			new CTheoremEnvironment(
					  "Acknowledgement",
					  "s4s-environment-acknowledgement",
					  "Acknowledgement",
					  ".",
					  false,
					  false,
					  true,
					  true,
					  false,
					  true));

			this.Add(
				"ALGORITHM", 
				new CTheoremEnvironment(
						  "Algorithm",
						  "s4s-environment-algorithm",
						  "Algorithm",
						  ".",
						  true,
						  false,
						  true,
						  true,
						  false,
						  true));


			this.Add(
				"AXIOM", 
         		new CTheoremEnvironment(
					      "Axiom",
						  "s4s-environment-axiom",
						  "Axiom",
             		     ".",
						  true,
						  false,
						  true,
						  true,
						  false,
						  true));
         		
         		     
			this.Add(
				"CASE", 
         		new CTheoremEnvironment(
					      "Case",
						  "s4s-environment-case",
						  "Case",
             		     ".",
						  false,
						  false,
						  true,
						  true,
						  false,
						  true));
         		
         		     
			this.Add(
				"CLAIM", 
         		new CTheoremEnvironment(
					      "Claim",
						  "s4s-environment-claim",
						  "Claim",
             		     ".",
						  false,
						  false,
						  true,
						  true,
						  false,
						  true));
         		
         		     
			this.Add(
				"COMMENT", 
         		new CTheoremEnvironment(
					      "Comment",
						  "s4s-environment-comment",
						  "Comment",
             		     ".",
						  false,
						  false,
						  true,
						  true,
						  false,
						  true));
         		
         		     
			this.Add(
				"CONCLUSION", 
         		new CTheoremEnvironment(
					      "Conclusion",
						  "s4s-environment-conclusion",
						  "Conclusion",
             		     ".",
						  false,
						  false,
						  true,
						  true,
						  false,
						  true));
         		
         		     
			this.Add(
				"CONDITION", 
         		new CTheoremEnvironment(
					      "Condition",
						  "s4s-environment-condition",
						  "Condition",
             		     ".",
						  false,
						  false,
						  true,
						  true,
						  false,
						  true));
         		
         		     
			this.Add(
				"CONJECTURE", 
         		new CTheoremEnvironment(
					      "Conjecture",
						  "s4s-environment-conjecture",
						  "Conjecture",
             		     ".",
						  false,
						  false,
						  true,
						  true,
						  false,
						  true));
         		
         		     
			this.Add(
				"COROLLARY", 
         		new CTheoremEnvironment(
					      "Corollary",
						  "s4s-environment-corollary",
						  "Corollary",
             		     ".",
						  true,
						  false,
						  true,
						  true,
						  false,
						  true));
         		
         		     
			this.Add(
				"CRITERION", 
         		new CTheoremEnvironment(
					      "Criterion",
						  "s4s-environment-criterion",
						  "Criterion",
             		     ".",
						  false,
						  false,
						  true,
						  true,
						  false,
						  true));
         		
         		     
			this.Add(
				"DEFINITION", 
         		new CTheoremEnvironment(
					      "Definition",
						  "s4s-environment-definition",
						  "Definition",
             		     ".",
						  true,
						  false,
						  true,
						  true,
						  false,
						  true));
         		
         		     
			this.Add(
				"EXAMPLE", 
         		new CTheoremEnvironment(
					      "Example",
						  "s4s-environment-example",
						  "Example",
             		     ".",
						  true,
						  false,
						  true,
						  true,
						  false,
						  true));
         		
         		     
			// Explanation differs from the entries around it: it has an empty postfix and upright
			// body text.
			this.Add(
				"EXPLANATION", 
         		new CTheoremEnvironment(
					      "Explanation",
						  "s4s-environment-explanation",
						  "Explanation",
             		     "",
						  false,
						  false,
						  false,
						  true,
						  false,
						  true));
         		
         		     
			this.Add(
				"EXERCISE", 
         		new CTheoremEnvironment(
					      "Exercise",
						  "s4s-environment-exercise",
						  "Exercise",
              		     ".",
						  true,
						  false,
						  true,
						  true,
						  false,
						  true));
         		
         		     
			this.Add(
				"LEMMA",
         		new CTheoremEnvironment(
					      "Lemma",
						  "s4s-environment-lemma",
						  "Lemma",
             		     ".",
						  true,
						  false,
						  true,
						  true,
						  false,
						  true));
         		
         		     
			this.Add(
				"NOTATION",
         		new CTheoremEnvironment(
					      "Notation",
						  "s4s-environment-notation",
						  "Notation",
             		     ".",
						  false,
						  false,
						  true,
						  true,
						  false,
						  true));
         		
         		     
			this.Add(
				"PROBLEM",
         		new CTheoremEnvironment(
					      "Problem",
						  "s4s-environment-problem",
						  "Problem",
             		     ".",
						  true,
						  false,
						  true,
						  true,
						  false,
						  true));
         		
         		     
			this.Add(
				"PROOF",
         		new CTheoremEnvironment(
					      "Proof",
						  "s4s-environment-proof",
						  "Proof",
             		     ".",
						  false,
						  false,
						  false,
						  false,
						  true,
						  true));
         		
         		     
			this.Add(
				"PROPOSITION",
         		new CTheoremEnvironment(
					      "Proposition",
						  "s4s-environment-proposition",
						  "Proposition",
             		     ".",
						  true,
						  false,
						  true,
						  true,
						  false,
						  true));
         		
         		     
			this.Add(
				"REMARK",
         		new CTheoremEnvironment(
					      "Remark",
						  "s4s-environment-remark",
						  "Remark",
             		     ".",
						  false,
						  false,
						  true,
						  true,
						  false,
						  true));


			this.Add(
				"SOLUTION",
         		new CTheoremEnvironment(
					      "Solution",
						  "s4s-environment-solution",
						  "Solution",
             		     ".",
						  true,
						  false,
						  true,
						  true,
						  false,
						  true));


			this.Add(
				"SUMMARY",
         		new CTheoremEnvironment(
					      "Summary",
						  "s4s-environment-summary",
						  "Summary",
             		     ".",
						  false,
						  false,
						  true,
						  true,
						  false,
						  true));
         		
         		     
			this.Add(
				"THEOREM",
         		new CTheoremEnvironment(
					      "Theorem",
						  "s4s-environment-theorem",
						  "Theorem",
             		     ".",
						  true,
						  false,
						  true,
						  true,
						  false,
						  true));
         		
         		     
			// Title, Abstract, Bibitem and Footnote are marked as not theorems. Title, Bibitem and
			// Footnote have empty captions, and Footnote's caption is neither bold nor italic.
			this.Add(
				"TITLE",
         		new CTheoremEnvironment(
					      "Title",
						  "s4s-environment-title",
						  "",
             		     "",
						  false,
						  false,
						  false,
						  true,
						  false,
						  false));
         		
         		     
			this.Add(
				"ABSTRACT",
         		new CTheoremEnvironment(
					      "Abstract",
						  "s4s-environment-abstract",
						  "Abstract",
             		     "",
						  false,
						  false,
						  false,
						  true,
						  false,
						  false));
         		
         		     
			this.Add(
				"BIBITEM",
         		new CTheoremEnvironment(
					      "Bibitem",
						  "s4s-environment-bibitem",
						  "",
             		     "",
						  true,
						  false,
						  false,
						  true,
						  false,
						  false));


			this.Add(
				"FOOTNOTE",
         		new CTheoremEnvironment(
					      "Footnote",
						  "s4s-environment-footnote",
						  "",
             		     "",
						  true,
						  false,
						  false,
						  false,
						  false,
						  false));

		}

		public int Counter
		{
			get{ return m_Counter; }
			set{ m_Counter = value; }
		}


        public int Count
        {
            get{ return list.Count; }
        }


        /// <summary>
        /// Full form with every entry and attribute. Assigning it updates the matching entries and
        /// then, if an owner is set, fires one Numbering change event, whether or not any value
        /// changed.
        /// </summary>
        public string Xml
        {
            get
            {
                return this.getXML(null);
            }
            set
            {
                this.loadXML(value);

                if(m_DocumentProperties != null)
                    m_DocumentProperties.FireEvent( enum_DocumentProperties_Changed.Numbering  );
            }
        }

        /// <summary>
        /// Passing a reference gives only the entries and attributes that differ from it, or an
        /// empty string when none differ.
        /// </summary>
        public string get_Xml_for_Storage(CTheoremEnvironments TheoremEnvironments_REF)
        {
            return this.getXML(TheoremEnvironments_REF);
        }


        /// <summary>
        /// Hashtable.Add throws on a duplicate or null key, and the empty catch swallows that.
        /// Because the hash is filled first, the list is then not appended, so the first entry
        /// under a key stays and both stores remain in step. To be found by name, including by
        /// getXML's reference lookup, an entry's key must equal its name trimmed and upper-cased.
        /// </summary>
        public void Add(object key, object val)
        {
            try
            {
                list_hash.Add(key,val);
                list.Add(val);
            }
            catch{}
        }


        /// <summary>
        /// Lookup ignores case and surrounding spaces, so " lemma " becomes "LEMMA". A missing key
        /// gives null from the hashtable, and a null name throws inside the try; both cases return
        /// null.
        /// </summary>
        public CTheoremEnvironment this[string name]
        {
            get
            {
                CTheoremEnvironment TheoremEnvironment = null;

                try
                {
                    string nam = "";

                    nam = name.Trim().ToUpper();
                    TheoremEnvironment = (CTheoremEnvironment)list_hash[nam];
                }
                catch {}

                return TheoremEnvironment;
            }
        }


        /// <summary>
        /// Indexes by insertion order. An index at or past Count fails the check and a negative one
        /// throws inside the try; both return null.
        /// </summary>
        public CTheoremEnvironment this[int index]
        {
            get
            {
                CTheoremEnvironment TheoremEnvironment = null;

                try
                {
                    if(index < this.Count)
                        TheoremEnvironment = (CTheoremEnvironment)list[index];
                }
                catch{}

                return TheoremEnvironment;
            }
        }


        /// <summary>
        /// Reads only the TheoremEnvironment children of the root and skips all others. Each child
        /// needs both a name and a className attribute, although only the name is used to find the
        /// entry. A name with no existing entry is ignored.
        /// </summary>
        void loadXML(string sXML)
        {
            // Malformed XML or a missing root ends the load in the outer catch, and entries
            // already updated keep their new values.
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.XmlResolver = null;
                xmlDocument.LoadXml(sXML);
                XmlNode rootNode = xmlDocument.DocumentElement;

                XmlNode node;
                for(int c=0;c<rootNode.ChildNodes.Count;c++)
                {
                    node = rootNode.ChildNodes[c];

                    if(node != null && node.NodeType == XmlNodeType.Element && node.Name == "TheoremEnvironment")
                    {
                        string name = "";
                        XmlNode anode = null;
                        XmlNode cnode = null;


                        anode = node.Attributes.GetNamedItem("name");
                        cnode = node.Attributes.GetNamedItem("className");
                        if(anode != null && cnode != null)
                        {
                            name = anode.Value;
                            string className = cnode.Value;

                            if(name.Length > 0)
                            {
                                CTheoremEnvironment TheoremEnvironment = null;
                                try
                                {
                                    // Uses the same trim and upper-case rule as the name indexer,
                                    // so name="Lemma" finds the LEMMA entry.
                                    TheoremEnvironment = (CTheoremEnvironment)list_hash[name.Trim().ToUpper()];                    
                                }
                                catch
                                {}

                                if(TheoremEnvironment != null)
                                {
                                    name = anode.Value;


                                    // Each attribute is applied under its own try, so an
                                    // unparsable boolean skips only that one setting. An absent
                                    // attribute keeps the entry's current value.
                                    anode = node.Attributes.GetNamedItem("text_italic");
									if(null != anode)
									{
										try
										{
											TheoremEnvironment.Style.Text_Italic = Convert.ToBoolean(anode.Value);
										}
										catch{}
									}

									anode = node.Attributes.GetNamedItem("caption_italic");
									if(null != anode)
									{
										try
										{
											TheoremEnvironment.Style.Caption_Italic = Convert.ToBoolean(anode.Value);
										}
										catch{}
									}

									anode = node.Attributes.GetNamedItem("caption_bold");
									if(null != anode)
									{
										try
										{
											TheoremEnvironment.Style.Caption_Bold = Convert.ToBoolean(anode.Value);
										}
										catch{}
									}

									anode = node.Attributes.GetNamedItem("isTheorem");
									if(null != anode)
									{
										try
										{
											TheoremEnvironment.IsTheorem = Convert.ToBoolean(anode.Value);
										}
										catch{}
									}

									anode = node.Attributes.GetNamedItem("editable");
									if(null != anode)
									{
										try
										{
											TheoremEnvironment.Editable = Convert.ToBoolean(anode.Value);
										}
										catch{}
									}

									anode = node.Attributes.GetNamedItem("display");
									if(null != anode)
									{

										try
										{
											TheoremEnvironment.Display_in_combobox = Convert.ToBoolean(anode.Value);
										}
										catch{}
									}

									anode = node.Attributes.GetNamedItem("numbered");
									if(null != anode)
									{
										try
										{
											TheoremEnvironment.Numbered = Convert.ToBoolean(anode.Value);
										}
										catch{}
									}

									// Caption and postfix are taken as written, including empty
									// text.
									anode = node.Attributes.GetNamedItem("caption");
									if(null != anode)
									{
										try
										{
											TheoremEnvironment.Caption = anode.Value;
										}
										catch{}
									}

									anode = node.Attributes.GetNamedItem("postfix");
									if(null != anode)
									{
										try
										{
											TheoremEnvironment.Postfix = anode.Value;
										}
										catch{}
									}
								}
							}
						}
					}
				}
			}
			catch
			{
			}
		}


		/// <summary>
		/// Walks the entries in list order, so the output follows insertion order. Each entry's
		/// counterpart in the reference is found by Name; when the reference has none, the entry is
		/// written in full.
		/// </summary>
		string getXML(CTheoremEnvironments TheoremEnvironments_REF)
		{
			string sxml = "";
			XmlDocument xmlDocument = new XmlDocument();
			
			XmlNode rootNode = xmlDocument.CreateNode(XmlNodeType.Element, "TheoremEnvironments", "");
			// The root is attached before any children, so it exists even when no child is added.
			xmlDocument.AppendChild(rootNode);

			for(int t=0;t<this.Count;t++)
			{
				CTheoremEnvironment TheoremEnvironment_REF = null;
				CTheoremEnvironment TheoremEnvironment = this[t];

				if(TheoremEnvironments_REF != null)
					TheoremEnvironment_REF = TheoremEnvironments_REF[TheoremEnvironment.Name];

				if(TheoremEnvironment != null)
				{
					XmlNode node = this.getXML(xmlDocument, TheoremEnvironment, TheoremEnvironment_REF);
					if(node != null)
						rootNode.AppendChild(node);
				}
			}
                        
			sxml = xmlDocument.OuterXml;

			
			// With a reference and no differing entry, the result is "" rather than an empty
			// TheoremEnvironments element. With no reference, the full element is always returned.
			if(TheoremEnvironments_REF != null && xmlDocument.DocumentElement != null && xmlDocument.DocumentElement.ChildNodes.Count == 0)
				sxml = "";

			return sxml;
		}


		/// <summary>
		/// Returns null when isSame finds the reference entry equal, so an unchanged entry leaves
		/// nothing in the output.
		/// </summary>
		XmlNode getXML(XmlDocument xmlDoc, CTheoremEnvironment TheoremEnvironment, CTheoremEnvironment TheoremEnvironment_REF)
		{
			XmlNode node = null;
			
			if(TheoremEnvironment_REF == null || TheoremEnvironment_REF.isSame(TheoremEnvironment) == false)
			{
				node = xmlDoc.CreateNode(XmlNodeType.Element, "TheoremEnvironment","");

				// name and className are always written because loadXML ignores any element that
				// lacks either. Example: if only the Lemma caption differs from the reference, say
				// "Lem.", the node carries just name, className and caption="Lem.".
				XmlNode anode = xmlDoc.CreateNode(XmlNodeType.Attribute, "name","");
				anode.Value = TheoremEnvironment.Name;
				node.Attributes.SetNamedItem(anode);

				anode = xmlDoc.CreateNode(XmlNodeType.Attribute,"className","");
				anode.Value = TheoremEnvironment.ClassName;
				node.Attributes.SetNamedItem(anode);

				if(TheoremEnvironment_REF == null || TheoremEnvironment_REF.Caption != TheoremEnvironment.Caption)
				{
					anode = xmlDoc.CreateNode(XmlNodeType.Attribute,"caption","");
					anode.Value = TheoremEnvironment.Caption;
					node.Attributes.SetNamedItem(anode);
				}

				
				if(TheoremEnvironment_REF == null || TheoremEnvironment_REF.Style.Text_Italic != TheoremEnvironment.Style.Text_Italic)
				{
					anode = xmlDoc.CreateNode(XmlNodeType.Attribute,"text_italic","");
					// Booleans are written as "True" or "False", which Convert.ToBoolean reads
					// back in loadXML.
					anode.Value = TheoremEnvironment.Style.Text_Italic.ToString();
					node.Attributes.SetNamedItem(anode);
				}

				
				if(TheoremEnvironment_REF == null || TheoremEnvironment_REF.Style.Caption_Italic != TheoremEnvironment.Style.Caption_Italic)
				{
					anode = xmlDoc.CreateNode(XmlNodeType.Attribute,"caption_italic","");
					anode.Value = TheoremEnvironment.Style.Caption_Italic.ToString();
					node.Attributes.SetNamedItem(anode);
				}

				
				if(TheoremEnvironment_REF == null || TheoremEnvironment_REF.Style.Caption_Bold != TheoremEnvironment.Style.Caption_Bold)
				{
					anode = xmlDoc.CreateNode(XmlNodeType.Attribute,"caption_bold","");
					anode.Value = TheoremEnvironment.Style.Caption_Bold.ToString();
					node.Attributes.SetNamedItem(anode);
				}
				

				if(TheoremEnvironment_REF == null || TheoremEnvironment_REF.Postfix != TheoremEnvironment.Postfix)
				{
					anode = xmlDoc.CreateNode(XmlNodeType.Attribute,"postfix","");
					anode.Value = TheoremEnvironment.Postfix;
					node.Attributes.SetNamedItem(anode);
				}


				if(TheoremEnvironment_REF == null || TheoremEnvironment_REF.Numbered != TheoremEnvironment.Numbered)
				{
					anode = xmlDoc.CreateNode(XmlNodeType.Attribute,"numbered","");
					anode.Value = TheoremEnvironment.Numbered.ToString();
					node.Attributes.SetNamedItem(anode);
				}

				
				if(TheoremEnvironment_REF == null || TheoremEnvironment_REF.Editable != TheoremEnvironment.Editable)
				{
					anode = xmlDoc.CreateNode(XmlNodeType.Attribute,"editable","");
					anode.Value = TheoremEnvironment.Editable.ToString();
					node.Attributes.SetNamedItem(anode);
				}


				if(TheoremEnvironment_REF == null || TheoremEnvironment_REF.IsTheorem != TheoremEnvironment.IsTheorem)
				{
					anode = xmlDoc.CreateNode(XmlNodeType.Attribute,"isTheorem","");
					anode.Value = TheoremEnvironment.IsTheorem.ToString();
					node.Attributes.SetNamedItem(anode);
				}


				if(TheoremEnvironment_REF == null || TheoremEnvironment_REF.Display_in_combobox != TheoremEnvironment.Display_in_combobox)
				{
					// Display_in_combobox is stored under the attribute name display, the name
					// loadXML reads.
					anode = xmlDoc.CreateNode(XmlNodeType.Attribute,"display","");
					anode.Value = TheoremEnvironment.Display_in_combobox.ToString();
					node.Attributes.SetNamedItem(anode);
				}
			}

			return node;
		}

		
		/// <summary>
		/// Zeroes the collection counter and every entry's counter, skipping any index for which
		/// the indexer returns null.
		/// </summary>
		public void Reset_Counters()
		{
			this.Counter = 0;

			try
			{
				for(int i=0;i<this.Count;i++)
				{
					CTheoremEnvironment TheoremEnvironment = this[i];
					if(TheoremEnvironment != null)
						TheoremEnvironment.Counter = 0;
				}
			}
			catch {}
		}

		/// <summary>
		/// Fixed label returned whatever entries the collection holds.
		/// </summary>
		public override string ToString()
		{
			return "<User Defined>";
		}
	}
}
