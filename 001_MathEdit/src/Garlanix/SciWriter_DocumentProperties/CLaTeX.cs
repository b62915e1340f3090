/*
 * Holds a document's LaTeX settings, a preamble text and an export path, and converts them to and
 * from a single LaTeX XML element. Only values that differ from a freshly constructed instance are
 * written, so an unchanged default preamble is not stored. Loading keeps current values for absent
 * attributes. Setting the preamble through its property notifies the owning document properties,
 * while the export path setter and XML loading change fields without notification.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace Garlanix.SciWriter_DocumentProperties
{
	public class CLaTeX
	{
		/// <summary>
		/// Owner notified by the LaTeX_Preamble setter; the Xml getter also hands it to the
		/// reference instance it builds.
		/// </summary>
		CSciWriter_DocumentProperties m_DocumentProperties = null;

		public CLaTeX(CSciWriter_DocumentProperties DocumentProperties)
		{
			m_DocumentProperties = DocumentProperties;

			// Assigned to the field, not the property, so constructing an instance fires no change
			// event.
			m_LaTeX_Preamble = LaTeX_Preamble_Default;
		}

		public string Xml
		{
			get
			{
				string ret = "";

				try
				{
					// A new instance holds the defaults (default preamble, empty export path) and
					// is the baseline that decides which attributes get written.
					CLaTeX LaTeX_REF = new CLaTeX(m_DocumentProperties);

					// ref attributes
					XmlDocument xmlDoc = new XmlDocument();
					XmlNode objNode = xmlDoc.CreateNode(XmlNodeType.Element, "LaTeX", "");
					XmlAttribute at;
					// Ordinal string comparison: any whitespace or line-ending difference from the
					// default counts as a change and stores the whole preamble.
					if (LaTeX_REF.LaTeX_Preamble != LaTeX_Preamble)
					{
						at = xmlDoc.CreateAttribute("", "latexPreamble", "");
						at.Value = m_LaTeX_Preamble;
						objNode.Attributes.Append(at);
					}
					if (LaTeX_REF.LaTeX_Export_Path != LaTeX_Export_Path)
					{
						at = xmlDoc.CreateAttribute("", "pdfExport", "");
						at.Value = m_LaTeX_Export_Path;
						objNode.Attributes.Append(at);
					}

					// set attributes
					xmlDoc.AppendChild(objNode);
					// With nothing changed the result is an empty LaTeX element, not an empty
					// string; only an exception makes it empty.
					ret = xmlDoc.OuterXml;
				}
				catch
				{
				}

				return ret;
			}
			set
			{
				string s = "";
				s = value;

				try
				{
					XmlDocument xmlDoc = new XmlDocument();
					// No resolver is set, so loading cannot fetch external DTDs or entities.
					xmlDoc.XmlResolver = null;
					XmlNode objNode;
					XmlNode objAttr;

					xmlDoc.LoadXml(s);
					objNode = xmlDoc.DocumentElement;

					// A missing attribute leaves the current value untouched, so a string written
					// by the getter with no attributes changes nothing.
					objAttr = objNode.Attributes.GetNamedItem("latexPreamble", "");
					if (objAttr != null)
					{
						// Fields are written directly, so loading fires no change event, unlike
						// the LaTeX_Preamble setter.
						m_LaTeX_Preamble = objAttr.Value;
					}

					objAttr = objNode.Attributes.GetNamedItem("pdfExport", "");
					if (objAttr != null)
					{
						m_LaTeX_Export_Path = objAttr.Value;
					}
				}
				catch
				{
				}
			}
		}


		// LaTeX Preamble
		string m_LaTeX_Preamble = "";
		public string LaTeX_Preamble
		{
			get
			{
				return m_LaTeX_Preamble;
			}
			set
			{
				m_LaTeX_Preamble = value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.LaTeX_Preamble);
			}
		}
		/// <summary>
		/// Built anew on every call from lines joined with Environment.NewLine, starting with an
		/// empty line; lines beginning with % are LaTeX comments, so only the uncommented commands
		/// take effect.
		/// </summary>
		public static string LaTeX_Preamble_Default
		{
			get
			{
				string ret = "";

				string nl = Environment.NewLine;
				ret = nl;
				ret += @"% Font Size (10pt, 11pt or 12pt)";
				ret += nl;
				ret += @"  \documentclass[12pt,a4paper]{article}";
				ret += nl;
				ret += nl;
				ret += @"% Use Sans Serif Font (Comment this line out to use";
				ret += nl;
				ret += @"% standard roman fonts)";
				ret += nl;
				ret += @"%  \renewcommand{\familydefault}{\sfdefault}";
				ret += nl;
				ret += @"% Origin";
				ret += nl;
				ret += @"%  \setlength{\hoffset} {0mm}";
				ret += nl;
				ret += @"%  \setlength{\voffset}{0mm}";
				ret += nl;
				ret += nl;
				ret += @"% Paper Size";
				ret += nl;
				ret += @"%  \setlength{\textwidth} {210mm}";
				ret += nl;
				ret += @"%  \setlength{\textheight}{297mm}";
				ret += nl;
				ret += nl;
				ret += @"% Text Size";
				ret += nl;
				ret += @"  \setlength{\textwidth} {160mm}";
				ret += nl;
				ret += @"  \setlength{\textheight}{230mm}";
				ret += nl;
				ret += nl;
				ret += @"% Left Margin";
				ret += nl;
				ret += @"  \setlength{\oddsidemargin} {0mm}";
				ret += nl;
				ret += @"  \setlength{\evensidemargin}{0mm}";
				ret += nl;
				ret += nl;
				ret += @"% Top Margin";
				ret += nl;
				ret += @"  \setlength{\topmargin}     {0mm}";
				ret += nl;
				ret += nl;
				ret += @"% Headings (Comment this line out to turn off headings";
				ret += nl;
				ret += @"  \pagestyle{headings}";
				ret += nl;
				ret += nl;
				ret += @"% Header Margins";
				ret += nl;
				ret += @"%  \setlength{\headheight}     {0mm}";
				ret += nl;
				ret += @"%  \setlength{\headsep}     {0mm}";
				ret += nl;
				ret += @"%  \setlength{\topskip}     {0mm}";
				ret += nl;
				ret += nl;
				ret += @"% Footer Margin";
				ret += nl;
				ret += @"  \setlength{\footskip}     {0mm}";
				ret += nl;
				ret += nl;
				ret += @"% Note Margins";
				ret += nl;
				ret += @"  \setlength{\marginparpush}     {0mm}";
				ret += nl;
				ret += @"  \setlength{\marginparwidth}     {0mm}";
				ret += nl;
				ret += @"  \setlength{\marginparsep}     {0mm}";
				ret += nl;
				ret += nl;

				return ret;
			}
		}

		// PDF Export
		string m_LaTeX_Export_Path = "";
		public string LaTeX_Export_Path
		{
			get
			{
				return m_LaTeX_Export_Path;
			}
			set
			{
				// No change event is fired for the export path.
				m_LaTeX_Export_Path = value;
			}
		}
	}
}
