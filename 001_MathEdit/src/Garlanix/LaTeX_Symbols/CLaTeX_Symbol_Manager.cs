/*
 * Loads the symbol table from an embedded XML resource into three collections kept in step: a
 * table keyed by the code attribute, a table keyed by the latex attribute, and a list in file
 * order. The constructor loads once, and calling load_fromResource again discards and rebuilds all
 * three. getSymbol_ByUnicode answers from the code table.
 */
using System;
using System.Windows;
using System.IO;
using System.Collections;
using Garlanix.Tools.Resources;
using System.Xml;

namespace Garlanix.LaTeX_Symbols{
	public class CLaTeX_Symbol_Manager {
		private Hashtable m_hashTable_ByCode = null;
		private Hashtable m_hashTable_ByLaTeX = null;
		private ArrayList m_ArrayList = null;

		public CLaTeX_Symbol_Manager(){
			this.load_fromResource();
		}


		public void load_fromResource(){

			Stream laTeXFile_Data;
			string assemblyName = "Garlanix.MCoreLib";
			string resourceName = "LaTeX_Symbols.xml";

			laTeXFile_Data = CResourceLoader.load(assemblyName, resourceName);

			this.m_hashTable_ByCode = new Hashtable();
			this.m_hashTable_ByLaTeX = new Hashtable();
			this.m_ArrayList = new ArrayList();

			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.Load(laTeXFile_Data);

			XmlNode rootNode = xmlDoc.DocumentElement;
			for(int i = 0; i < rootNode.ChildNodes.Count; i++){
				XmlNode node = rootNode.ChildNodes[i];

				CLaTeX_Symbol symbol = new CLaTeX_Symbol();
				// code and latex are read without a null check, so every child element of the root
				// must carry both; desc is optional and stays empty when absent.
				symbol.m_Unicode = node.Attributes.GetNamedItem("code").Value;
				symbol.m_LaTeX = node.Attributes.GetNamedItem("latex").Value;
				try{
					XmlNode desctiptionNode = null;
					desctiptionNode = node.Attributes.GetNamedItem("desc");
					if (desctiptionNode != null)
						symbol.m_Description = desctiptionNode.Value;
				}catch{
				}

				// The first entry for a code wins: a later entry with the same code is left out of
				// all three collections, while one that only repeats a latex value still enters
				// the code table and the list.
				CLaTeX_Symbol symb = this.getSymbol_ByUnicode(symbol.m_Unicode);
				if(symb == null){
					try{
						if(!m_hashTable_ByCode.Contains(symbol.m_Unicode))
							this.m_hashTable_ByCode.Add(symbol.m_Unicode,symbol);
					}catch{
					}

					try{
						if(!m_hashTable_ByLaTeX.Contains(symbol.m_LaTeX))
							this.m_hashTable_ByLaTeX.Add(symbol.m_LaTeX,symbol);
					}catch{
					}

					this.m_ArrayList.Add(symbol);
				}
			}
		}

		public CLaTeX_Symbol getSymbol_ByUnicode(string unicode){
			CLaTeX_Symbol symbol = null;			
			object o = this.m_hashTable_ByCode[unicode];
			if(o != null)
				symbol = (CLaTeX_Symbol) o;

			return symbol;
		}

	}

	public class CLaTeX_Symbol{
		public string m_Unicode = "";
		public string m_LaTeX = "";
		public string m_Description = "";

		public CLaTeX_Symbol(){
		}
	}
}
