using System;

namespace Garlanix.MathML.Entities
{
	/// <summary>
	/// Alignment offsets for a font that draws misaligned. Each IsCorrect flag reports whether its
	/// offset differs from the neutral value: 0 for X, Y, W and B, and 1 for H.
	/// </summary>
	public class CMathMLFont
	{
		#region Miembros
		private string m_Name = "";
		private string m_FontFamily = "";
		private string m_FileName = "";
		private int m_correctX = 0;
		private int m_correctY = 0;
		/// <summary>
		/// Height starts at 1, not 0, so IsCorrectH is false by default.
		/// </summary>
		private int m_correctH = 1;
		private int m_correctW = 0;
		private int m_correctB = 0;
		#endregion

        #region Constructor
        /// <summary>
        /// Constructor por defecto
        /// </summary>
        public CMathMLFont()
        {
        }
		#endregion

        #region Properties
        /// <summary>
        /// Nombre de la familia de la fuente
        /// </summary>
        public string FontFamily {
			get { return m_FontFamily; }
			// Trimmed on assignment. A null value throws.
			set { m_FontFamily = value.Trim(); }
		}

        /// <summary>
        /// Asignar la propiedad Name
        /// </summary>
        public string Name {
			// Write-only and trimmed. A null value throws.
			set { m_Name = value.Trim(); }
		}

        /// <summary>
        /// Sesgo si la fuente no se alinea correctamente
        /// </summary>
        public bool IsCorrectY {
			get {
				if (correctY != 0) {
					return true;
				}
				return false;
			}
		}

        /// <summary>
        /// Sesgo si la fuente no se alinea correctamente
        /// </summary>
        public bool IsCorrectX {
			get {
				if (correctX != 0) {
					return true;
				}
				return false;
			}
		}

        /// <summary>
        /// Sesgo si la fuente no se alinea correctamente
        /// </summary>
        public bool IsCorrectW{
			get {
				if (correctW != 0) {
					return true;
				}
				return false;
			}
		}

        /// <summary>
        /// Sesgo si la fuente no se alinea correctamente
        /// </summary>
        public bool IsCorrectH {
			get {
				// Compares with 1 rather than 0, so setting correctH to 0 counts as a correction.
				if (correctH != 1) {
					return true;
				}
				return false;
			}
		}

        /// <summary>
        /// Sesgo si la fuente no se alinea correctamente
        /// </summary>
        public bool IsCorrectB {
			get {
				if (correctB != 0) {
					return true;
				}
				return false;
			}
		}

        /// <summary>
        /// Sesgo si la fuente no se alinea correctamente
        /// </summary>
        public int correctX {
			get { return m_correctX; }
			set { m_correctX = value; }
		}

        /// <summary>
        /// Sesgo si la fuente no se alinea correctamente
        /// </summary>
        public int correctW {
			get { return m_correctW; }
			set { m_correctW = value; }
		}

        /// <summary>
        /// Sesgo si la fuente no se alinea correctamente
        /// </summary>
        public int correctY {
			get { return m_correctY; }
			set { m_correctY = value; }
		}

        /// <summary>
        /// Sesgo si la fuente no se alinea correctamente
        /// </summary>
        public int correctH {
			get { return m_correctH; }
			set { m_correctH = value; }
		}

        /// <summary>
        /// Sesgo si la fuente no se alinea correctamente
        /// </summary>
        public int correctB
        {
			get { return m_correctB; }
			set { m_correctB = value; }
		}
		#endregion
	}
}
