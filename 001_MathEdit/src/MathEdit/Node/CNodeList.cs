/*
 * Holds CNode items in the order they were appended. Items can be read by position, or through a
 * forward cursor that getNextNode advances and reset rewinds; both reads return null once they
 * pass the end.
 */
using System;
using System.Collections;

namespace MathEdit.Node
{
	public class CNodeList
	{
		private int index;
		private ArrayList List;
		private int length=0;

		public CNodeList()
		{
			List= new ArrayList();
			index=0;
			length=0;
		}

		public void reset()
		{
			index=0;
		}

		public void appendItem(CNode Node)
		{
			List.Add(Node);
			length++;
		}

		public CNode getNodebyIndex(int n)
		{
			if (n<length)
			{
				Object Oggetto=List[n];
				CNode Nodo;
				Nodo=(CNode)Oggetto;
				return(Nodo);
			} else return(null);
		}

		/// <summary>
		/// Each call uses up one item, so a loop that stops early leaves the cursor partway through
		/// the list until reset is called.
		/// </summary>
		public CNode getNextNode()
		{
			if (index<length)
			{
				Object Oggetto=List[index];
				CNode Nodo;
				Nodo=(CNode)Oggetto;
				index++;
				return(Nodo);
			} else return(null);
		}

		public int Length
        {
            get
            {
                if (List != null)
                {
                    return List.Count;
                }
                else
                {
                    return 0;
                }
            }
        }
	}
}
