using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Security;
 
using AM;
using MathEdit.Node;
using MathEdit.Layout;
using MathEdit.Types;
 
namespace MathEdit
{
	public partial class CMath:CMath_Core 
    {			
		// fn_selectNode - This function determins and stores the selected position
		// that the user clicked on the screen.  It also highlights the selection.
        public bool selectNode(int x, int y)
		{
			MultiSelect = false;
			Point pos;
			CNode foundNode = null;

			try{
			pos = new Point(x,y);
	        // Find the node at the mouse selection
			SelectResult result = new SelectResult();

			try{
				if(CORE_RootNode != null)
				{
					// Checking the Boundaries.

					if(pos.X < 0)
					{ pos.X = 0; }

					if(pos.Y < 0)
					{ pos.Y = 0; }

					// The clamp uses x()+w() as the limit but writes x()+w()-1, so a point exactly
					// on the right or bottom edge is kept while one past it is pulled inside the
					// last pixel column or row.
					if(pos.X > CORE_RootNode.layout.x() + CORE_RootNode.layout.w())
					{ pos.X = CORE_RootNode.layout.x() + CORE_RootNode.layout.w() - 1; }

					if(pos.Y > CORE_RootNode.layout.y() + CORE_RootNode.layout.h())
					{ pos.Y = CORE_RootNode.layout.y() + CORE_RootNode.layout.h() - 1; }
				}
			}
			catch{}

			// findNode is called even when the root-node clamp above was skipped or threw; a null
			// CORE_RootNode lands in the outer catch and the method returns false.
			foundNode =  CORE_RootNode.findNode(pos,result);
	        if(foundNode != null && foundNode.bVisible) // found the Selected node.
	        {
                // An entity glyph inside a symbol or operator is not edited on its own; the click
                // is moved up to the enclosing m_sym or m_op so the caret lands beside the whole
                // symbol.
                if (foundNode.mType.MathML_Type == enumType.s4s_entity && foundNode.parentNode != null)
				{
                    if (foundNode.parentNode.mType.MathML_Type == enumType.m_sym || foundNode.parentNode.mType.MathML_Type == enumType.m_op)
					{
						foundNode = foundNode.parentNode; // Selecting UP.
					}
				}

				// In MathML mode level 0 is the home node and a level-1 multiline m_table is the
				// line container; clicks resolving to either select nothing and return false.
				if( applicationMode == enumApplicationMode.MathML && foundNode.level == 0){
							{return false;} // Home Node
				}else if(applicationMode == enumApplicationMode.MathML && 
					     foundNode.level == 1 && 
						 foundNode.mType.MathML_Type == enumType.m_table && 
						 foundNode.Class == "multiline" )
				{ 
					return false; // MultiLine Node.
				}

				if(CORE_ApplicationMode == enumApplicationMode.HTML)
				{
					// In HTML mode levels 0 and 1 are above the body content, so a click that
					// resolves that high is rejected.
					if(foundNode.level < 2)
					{ return false; }
			
					if (foundNode.mType.MathML_Type == enumType.h_td)
					{
						string Class_Name = "";
						Class_Name = get_Class(foundNode);

						// A table cell whose class contains "number" is refused as a click target.
						if(Class_Name.IndexOf("number",0,Class_Name.Length) != -1)
						{ return false; }
					}

					if (foundNode.mType.MathML_Type == enumType.h_p)
					{
						// If there is a table in a cell. The p node will get higlighted after the TABLE.

						CNode parentTABLERowNode = null;
						if(foundNode.parentNode != null && foundNode.parentNode.mType.MathML_Type == enumType.h_td)
						{
							parentTABLERowNode = HTMLTable_GetTABLENode_from_TDNode(foundNode.parentNode);
							if(parentTABLERowNode != null)
							{
								// A paragraph inside a cell of an equation or equation-array table
								// is not selected directly; the caret goes before it and
								// navigateRight steps into its content, and an empty one is
								// refused.
								if(CNode.IsEquationArrayBlock(parentTABLERowNode) || CNode.IsEquationBlock(parentTABLERowNode))
								{
									if(foundNode.hasChildNodes())
									{
										selectNode(foundNode,false);
										return navigateRight();
									}else
									{ return false;}
								}
							}

						}
					}
				}

                // If its the Table Node of an equation array.
				try{
              // Clicking the equation-array table itself is redirected to a cell: the last cell of
              // the last row when the right half was hit, otherwise the first cell of the first
              // row.
              if (foundNode.mType.MathML_Type == enumType.m_table && CNode.Is_mtable_EqnArray(foundNode))
				{
					if(foundNode.firstChild != null && foundNode.firstChild.mType.MathML_Type == enumType.m_tr)
					{
						if(result.region == enumContains.right)
						{
							if(foundNode.lastChild != null && foundNode.lastChild.lastChild != null && foundNode.lastChild.lastChild.mType.MathML_Type == enumType.m_td)
							{
								foundNode = foundNode.lastChild.lastChild;
							}

						}else
						{
							if(foundNode.firstChild.firstChild != null && foundNode.firstChild.firstChild.mType.MathML_Type == enumType.m_td)
							{
								foundNode = foundNode.firstChild.firstChild;
							}
						}
					}
				}


				}catch{}

				// Skip nodes are never left as the selection; each branch below resolves them to a
				// visible neighbour or a child, or returns false.
				if(foundNode.bSkip)
				{
					try
					{
						// An empty m_row has no child to move into, so the caret is placed after
						// it or before it according to the half that was clicked.
						if(foundNode.mType.MathML_Type == enumType.m_row && foundNode.firstChild == null)
						{ 
							if(result.region == enumContains.right)
							{ selectNode(foundNode,true); }
							else
							{ selectNode(foundNode,false); }

							return true; 
						}							

						if(foundNode.mType.MathML_Type == enumType.m_tr)
						{
							if(foundNode.firstChild != null && foundNode.firstChild.mType.MathML_Type == enumType.m_td)
							{
								// Find the node in the tr node.
								CNode tableChildNode = null;
								// Two lookups descend from the row to the cell and then to the
								// child under the pointer; each also rewrites result.region for
								// that child.
								tableChildNode = FindNode_in_Parent(foundNode, pos.X, pos.Y, result);
								if(tableChildNode != null && tableChildNode.firstChild != null)
								{
									CNode tdNode = null; 
									tdNode = FindNode_in_Parent(tableChildNode, pos.X, pos.Y, result);
									if(tdNode != null)
									{
										if(result.region == enumContains.right)
										{ 
											// A right-half hit goes to the start of the next
											// visible sibling when there is one, otherwise after
											// the hit node, so the caret stays in the same column.
											if(tdNode.nextSibling != null && tdNode.nextSibling.bVisible)
											{
												selectNode(tdNode.nextSibling,false);
												return true;
											}

											selectNode(tdNode,true);
											return true;
										}
										else
										{ selectNode(tdNode,false); return true;}
									}
								}

							}

							// A table row whose child could not be resolved gives no selection
							// rather than selecting the skip node itself.
							return false;
						}

						if(foundNode.mType.MathML_Type == enumType.m_td)
						{
							if(foundNode.firstChild != null && foundNode.firstChild.bVisible)
							{
								CNode tdNode = null;
								tdNode = foundNode;
								if(tdNode != null && tdNode.firstChild != null)
								{
									CNode rowNode = null; 
									rowNode = FindNode_in_Parent(tdNode, pos.X, pos.Y, result);
									if(rowNode != null)
									{
										if(result.region == enumContains.right)
										{ 
											if(rowNode.nextSibling != null && rowNode.nextSibling.bVisible)
											{
												selectNode(rowNode.nextSibling,false);
												return true;
											}

											selectNode(rowNode,true);
											return true;}
										else
										{ selectNode(rowNode,false); return true;}
									}
								}

							}

							return false;
						}
					}catch{}
				
					if(CORE_ApplicationMode == enumApplicationMode.MathML && foundNode.level == 0)
					{ return false; }

					
					if (foundNode.mType.MathML_Type == enumType.h_td)
					{
						selectNode(foundNode, false); 

						if(foundNode.firstChild != null)
						{ return navigateRight(); }
						else
						{ return true; }
					}
					
					
					// Any other skip node is passed over by putting the caret before it and moving
					// right once into the next real position.
					selectNode(foundNode,false); 
					return navigateRight();
				}

				// Virtual children stand in for their parent; selecting and moving left puts the
				// caret onto the neighbouring real position.
				if(foundNode.bVirtualChild) // If its a virtual child select the Parent Node.
				{
					if(CORE_ApplicationMode == enumApplicationMode.MathML && foundNode.level == 0)
					{ return false; }
					selectNode(foundNode,false); 
					return navigateLeft();
				}


								
				// Only text longer than one character is hit-tested per character; shorter text
				// falls through to the half-of-box rule below.
				if(IsEditableText(foundNode) && foundNode.text != null && foundNode.text.Length > 1) // If the node is a Text node, find the closest Caret.
				{
					selectNode(foundNode, false);
					CORE_SelectedNode.setCaretPixelPosition(pos);
					// The self-assignment runs caretPix through its setter again after
					// setCaretPixelPosition.
					CORE_SelectedNode.caretPix = CORE_SelectedNode.caretPix;

					return true;
				}else
				{

					// HTML. to return from the SectionFrame toc. after a siblingNode check.

					if(CORE_ApplicationMode == enumApplicationMode.HTML && foundNode.mType.MathML_Type == enumType.h_table && 
						foundNode.Class == "s4s-toc-table" && foundNode.firstChild != null)
					{
						if(foundNode.firstChild.bVisible)
						{
							// The 16x16 square at the top-left of a visible table of contents is a
							// collapse toggle; when collapsed, any click within 16 pixels of the
							// left edge expands it.
							if(pos.X >= foundNode.layout.x() && pos.X - foundNode.layout.x() <= 16 
							   && pos.Y >= foundNode.layout.y() && pos.Y - foundNode.layout.y() <= 16)
							{
								Set_ShowTableOfContents(foundNode,false);
								selectNode(foundNode,false);
								return true;
							}
						}else
						{
							if(pos.X >= foundNode.layout.x() && pos.X - foundNode.layout.x() <= 16 )
							{
								Set_ShowTableOfContents(foundNode,true);
								selectNode(foundNode,false);
								return true;
							}
						}
					}


					// Right-half hits prefer the start of the next sibling over the end of this
					// node, and only the last child gets the caret placed after it.
					if( result.region == enumContains.right) // The point is selected in the right hand region		
		            {
						// checking horizonatal line.
						if(CORE_ApplicationMode == enumApplicationMode.HTML && foundNode.level == 2 && foundNode.mType.MathML_Type == enumType.h_hr)
						{
							selectNode(foundNode, false); 						
							return true;
						}

						if(CORE_ApplicationMode == enumApplicationMode.MathML && foundNode.level == 0)
						{ return false; }

						if(foundNode.nextSibling != null)
						{							
							selectNode(foundNode,false);

							// Cross-reference labels keep the caret on the label itself instead of
							// stepping past it.
							if(!IsCrossReference(foundNode) ) // Dont Skip crossreference Lables.
							{ return navigateRight(); }
							else 
							{ return true; }
						}
						else
						{
							// checking horizonatal line.
							if(CORE_ApplicationMode == enumApplicationMode.HTML && foundNode.level == 2 && foundNode.mType.MathML_Type == enumType.h_hr)
							{ selectNode(foundNode, false); 						
								return true;
							}

							selectNode(foundNode,true); return true;
						} // end else
		            }else // selected node in the left hand region
					{
						
						if(CORE_ApplicationMode == enumApplicationMode.MathML && foundNode.level == 0)
						{ return false; }

						selectNode(foundNode,false);
						return true;
					}

				} // end else [editable text.]
	        }
			}
			catch{}

			// Reached when nothing visible was found or any step threw; the caller sees no
			// selection change.
			return false;
		}

		
		/*-----------------------------------
		  if Shift Select is ON then check if 
		  multiSelect shift is still OK.
		 * -----------------------------------*/
		public void checkMultiSelect()
		{
			try{
			if(MultiSelect)
			{
				CNode currentNode = getSelectedNode();
				// When the caret has returned to the anchor node and offset, the shift range is
				// empty, so multi-select is switched off.
				if(currentNode == m_MultiSelectNode && 
					currentNode.caret == m_MultiSelectNode_Caret)
				{
					// You want to End the Multi Select.
					MultiSelect = false;
				}
			}
			}catch{}
		}
		/*-----------------------------------
		  Finds the Node in the Parent_Node using X, Y.
		  OR if the X,Y is not found then return the last visible child.
		  The value of result will say where the X is in the returned Node.
		* ----------------------------------*/
		private CNode FindNode_in_Parent(CNode Parent_Node, int x, int y, SelectResult result)
		{
			CNode ReturnNode = null;

			try{
				bool bFound = false;
				int count = 0;
				CNodeList childNodes = null;

				childNodes = Parent_Node.getChildNodes();
				int length = 0;
				if(childNodes != null)
				{
					length = childNodes.Length;

					while((!bFound) && count < length)
					{
						CNode node = null;

						node = childNodes.getNodebyIndex(count);
						if(node != null && node.bVisible)
						{
							// The left half is x through x+w/2 inclusive and the right half starts
							// at x+w/2, so the midpoint pixel counts as left. With x=10 and w=20,
							// 10..20 is left and 21..30 right.
							if(x >= node.layout.x() && x <= node.layout.x() + node.layout.w()/2)
							{
								ReturnNode = node;
								result.region = enumContains.left;
								bFound = true;
							}else if(x >= node.layout.x() + node.layout.w()/2 && x <= node.layout.x() + node.layout.w())
							{
								ReturnNode = node;
								result.region = enumContains.right;
								bFound = true;
							}						
						}
						
						count ++;	
					}
	
	
					// When no visible child covers x, the last child is returned if visible, but
					// result.region is left as it was set before the call.
					if(!bFound )
					{
						// Just return the last Node here.
						if(Parent_Node.lastChild != null && Parent_Node.lastChild.bVisible)
						{ ReturnNode = Parent_Node.lastChild; }
					}

				}
			}catch{}

			return ReturnNode;
		}		

		/*-----------------------------------
		  Verify that the Selected node is on the same level as the MultiSelectNode.
		  If so we can proceed with the MultiSelect.
		* ----------------------------------*/
		public bool selectNode_MultiSelect(int x, int y)
		{
			bool bRet_Val = false;
			// reset this
			try{
			// Both vertical-navigation memories are cleared because a mouse extension starts a new
			// up/down column.
			m_Select_UpDownPos = 0;				
			m_MultiSelect_UpDownPos = 0;

			Point pos;
			CNode Selected_node = null;
			CNode MultiSelect_node = getMultiSelectNode();

			pos = new Point(x,y);
	        // Find the node at the mouse selection
			SelectResult result = new SelectResult();

			try{
				if(CORE_RootNode != null)
				{
					// Checking the Boundaries.

					if(pos.X < 0)
					{ pos.X = 0; }

					if(pos.Y < 0)
					{ pos.Y = 0; }

					if(pos.X > CORE_RootNode.layout.x() + CORE_RootNode.layout.w())
					{ pos.X = CORE_RootNode.layout.x() + CORE_RootNode.layout.w() - 1; }

					if(pos.Y > CORE_RootNode.layout.y() + CORE_RootNode.layout.h())
					{ pos.Y = CORE_RootNode.layout.y() + CORE_RootNode.layout.h() - 1; }
					
				}
			}
			catch{}
			
			Selected_node =  CORE_RootNode.findNode(pos,result);
				
			// Selected_node is dereferenced before its null check below; a null lands in the outer
			// catch and the method returns false.
			if(Selected_node.mType.MathML_Type == enumType.s4s_entity && Selected_node.parentNode != null)
			
			{
				if(Selected_node.parentNode.mType.MathML_Type == enumType.m_sym || Selected_node.parentNode.mType.MathML_Type == enumType.m_op)
				{
					Selected_node = Selected_node.parentNode; // Selecting UP.
				}
			}

	        if(Selected_node != null  && MultiSelect_node != null)
	        {
				if((applicationMode == enumApplicationMode.HTML && Selected_node.level <= 2 )
					||( applicationMode == enumApplicationMode.MathML && Selected_node.level == 0))
				{
					return false;
				}

				if(applicationMode == enumApplicationMode.MathML && 
					     Selected_node.level == 1 && 
						 Selected_node.mType.MathML_Type == enumType.m_table && 
						 Selected_node.Class == "multiline" )
				{ 
					return false; // MultiLine Node.
				}

		        // If both nodes are on the same level . OR if both nodes are inside the math editor,
				// We can MultiSelect.

				// MathML - Make sure that you are not selecting the nodes that are not in Multi line.
				if(CORE_ApplicationMode == enumApplicationMode.MathML && IsNodeOnMultineLevel(m_MultiSelectNode))
				{
					bool bValid = false;

					if(Selected_node.level == 2 && Selected_node.mType.MathML_Type == enumType.m_tr)
					{
						if(Selected_node.firstChild != null && Selected_node.firstChild.mType.MathML_Type == enumType.m_td)
						{
							CNode NodeRow = Selected_node.firstChild;
							CNode newSelectNode = null;
							newSelectNode = FindNode_in_Parent(NodeRow, pos.X, pos.Y, result);
							if(newSelectNode != null)
							{
								Selected_node = newSelectNode;
							}
							else
							{ return false; }
						}else
						{ return false; }
					}else if(Selected_node.level == 3 && Selected_node.mType.MathML_Type == enumType.m_td)
					{
						CNode NodeRow = Selected_node;
						CNode newSelectNode = null;
						newSelectNode = FindNode_in_Parent(NodeRow, pos.X, pos.Y, result);
						if(newSelectNode != null)
						{
							Selected_node = newSelectNode;
						}
						else
						{ return false; }
					}


					CNode LevelNode = Selected_node;

					if(LevelNode.level > 4)
					{
						while(LevelNode.level > 4)
						{ LevelNode = LevelNode.parentNode; }
					}

					// The extension counts as cross-line only when the target lies in a different
					// line (different parent) at the anchor's depth.
					if(LevelNode.level == 4 && LevelNode.bVisible &&
						LevelNode.level == m_MultiSelectNode.level && IsNodeOnMultineLevel(LevelNode) && LevelNode.parentNode != m_MultiSelectNode.parentNode)
					{
						bValid = true;
						Selected_node = LevelNode;
					}


					if(bValid)
					{
						bool bSelected = false;
						try{

							if(IsEditableText(Selected_node) && Selected_node.text != null && Selected_node.text.Length > 1) // If the node is a Text node, find the closest Caret.
							{
								if(pos.X > Selected_node.layout.x() + Selected_node.layout.w())
								{ selectNode(Selected_node, true); }else
								{ 
									selectNode(Selected_node, false);
									CORE_SelectedNode.setCaretPixelPosition(pos);
									CORE_SelectedNode.caretPix = CORE_SelectedNode.caretPix;
								}

								bSelected = true;
							}else
							{
								// If it has some text before it. make the caret at the end.
								if(result.region == enumContains.right)
								{
						
									if(Selected_node.nextSibling != null && Selected_node.nextSibling.bVisible)
									{ selectNode(Selected_node.nextSibling, false) ;}
									else
									{ selectNode(Selected_node,true);}
								}else
								{ selectNode(Selected_node,false);}
								bSelected = true;
							}

							if(bSelected)
							{
								bool bValidMultiSelect = false;

								if(MultiSelect && MultiLineSelection && m_MultiSelectNode != null)
								{
									if(m_MultiSelectNode.parentNode != null)
									{
										if(m_MultiSelectNode.parentNode.parentNode != null)
										{
											// When both ends share a grandparent, the selection
											// becomes a plain multi-select within one line.
											// Otherwise a line-range collection is built, and
											// MultiLineSelection's setter may cancel MultiSelect
											// when that fails.
											if(m_MultiSelectNode.parentNode.parentNode == CORE_SelectedNode.parentNode.parentNode)
											{
												bValidMultiSelect = true;
											}
										}
									}
								}

								if(!bValidMultiSelect)
								{
									MultiLineSelection = true;
								}
								else
								{
									MultiLineSelection = false;
									m_bMultiSelect = true;

								}

								return true;
							}else
							{ return false;}
						}catch{}

						// Any failure in the cross-line branch ends the method here without
						// falling through to the same-level test below.
						return false; // do not perform multiend test.
					}
					
				}


				// We want to make sure the current mSelectedNode is the same level as the multi select node
				if((Selected_node.parentNode != null && MultiSelect_node.parentNode != null && MultiSelect_node.parentNode != Selected_node.parentNode))
				{
					CNode levelNode = null;
					levelNode = Selected_node; // We want a level where all the nodes are the same.
					// This climbs from the click until it reaches a sibling of the anchor, so a
					// click deep inside a sibling extends the range to that whole sibling, with
					// left/right taken from its midpoint.
					while(levelNode.parentNode != null && levelNode.parentNode != MultiSelect_node.parentNode)
					{
						levelNode = levelNode.parentNode;
					}

					if(levelNode.parentNode == MultiSelect_node.parentNode && levelNode.bVisible)
					{
						Selected_node = levelNode;
						// now that we have found the parentNode select either the x or the x,y coords depending on postion on the bounding box
						if(pos.X >= Selected_node.layout.x() + Selected_node.layout.w()/2 && pos.X <= Selected_node.layout.x() + Selected_node.layout.w())
						{
							result.region = enumContains.right;
						}else
						{
							result.region = enumContains.left;
						}	
					}
				}
				// Perform a MultiSelect. Only if both Nodes are on the same level.
				if(Selected_node.parentNode != null && MultiSelect_node.parentNode != null && MultiSelect_node.parentNode == Selected_node.parentNode)
				{
					// If Multiple siblings are selected... give Benign Error.
					if(Selected_node.parentNode.mType.minChilds > 1 && Selected_node != MultiSelect_node)
					{
						return false;
					}


					// Make sure the node is visible.
					if(!Selected_node.bVisible)
					{
						return false;
					}

					// A same-level selection cancels any block or line range left from an earlier
					// extension.
					MultiBlockSelection = false;
					MultiLineSelection = false;

					if(IsEditableText(Selected_node) && Selected_node.text != null && Selected_node.text.Length > 1) // If the node is a Text node, find the closest Caret.
					{
						selectNode(Selected_node, false);
						CORE_SelectedNode.setCaretPixelPosition(pos);
						bRet_Val = true;
					}else
					{
						// If it has some text before it. make the caret at the end.
						if(result.region == enumContains.right)
						{
							if(Selected_node.nextSibling != null)// If it has some text before it. make the caret at the end.
							{
								selectNode(Selected_node, false);						
								// This places the caret before the node and shift-moves right
								// once, so the range grows over the node while navigateShiftRight
								// keeps its own bookkeeping.
								bRet_Val = navigateShiftRight(0);
							}
							else
							{
								selectNode(Selected_node,true);
								bRet_Val = true;
							}
						}else
						{
							selectNode(Selected_node,false);
							bRet_Val = true;
						}
					}	//if(IsEditableText(Selected_node) && Selected_node.text != null && Selected_node.text.Length > 1) // If the node is a Text node, find the closest Caret.
				}
				else if((int)CORE_ApplicationMode == (int)enumApplicationMode.HTML)
				{
					CNode m_mSelectedNode, newSelectedNode;
					m_mSelectedNode = MultiSelect_node;
					newSelectedNode = Selected_node;


					CNode m_mSelectedNode_P = m_mSelectedNode;
					CNode newSelectedNode_P = newSelectedNode;


					// Check to see if both of them have a h_p as the parent.
					CNode m_mSelectedNode_H_P = null;
					CNode newSelectedNode_H_P = null;
					try
					{
						// Each end climbs to level 2, and it counts as a top-level block only when
						// its parent is h_body. The climbing is guarded separately so one failure
						// does not hide the other.
						while(m_mSelectedNode_P.level > 2)
						{m_mSelectedNode_P = m_mSelectedNode_P.parentNode;}

						if(m_mSelectedNode_P.level == 2 && m_mSelectedNode_P.parentNode != null &&
							m_mSelectedNode_P.parentNode.mType.MathML_Type == enumType.h_body )
						{ m_mSelectedNode_H_P = m_mSelectedNode_P;}
					}catch{}

					try
					{
						while(newSelectedNode_P.level > 2)
						{newSelectedNode_P = newSelectedNode_P.parentNode;}

						if(newSelectedNode_P.level == 2 && newSelectedNode_P.parentNode != null &&
							newSelectedNode_P.parentNode.mType.MathML_Type == enumType.h_body )
						{ newSelectedNode_H_P = newSelectedNode_P;}
					}catch{}


					// Both ends are level-3 content in paragraph-like blocks directly under body:
					// the caret is put in the clicked text and the selection becomes a block
					// range.
					if(m_mSelectedNode.level == 3 && newSelectedNode.level == 3 && 
						m_mSelectedNode.parentNode.parentNode == newSelectedNode.parentNode.parentNode && 
						m_mSelectedNode.parentNode.parentNode.mType.MathML_Type == enumType.h_body &&
						IsHTMLParagraphLikeNode(m_mSelectedNode.parentNode) && IsHTMLParagraphLikeNode(newSelectedNode.parentNode))
					{
						selectNode(newSelectedNode, false);
						if(IsEditableText(newSelectedNode) && newSelectedNode.text != null && newSelectedNode.text.Length > 0)
						{
							// We need to select the Approproate Caret. as in the multinode selections.
							newSelectedNode.caret = getCaretPos(newSelectedNode, pos.X);
							newSelectedNode.setCaretPixelPosition(pos);
						}

						MultiBlockSelection = true;
						return true;
					}
					else if(m_mSelectedNode.level == 3 && m_mSelectedNode_H_P != null 
						&& newSelectedNode_H_P != null 
						&& m_mSelectedNode_H_P != newSelectedNode_H_P && IsHTMLParagraphLikeNode(m_mSelectedNode.parentNode))
					{
						selectNode(newSelectedNode_P, false);
						MultiBlockSelection = true;
						return true;
					}
						
				} // if-else ((Selected_node.parentNode != null && MultiSelect_node.parentNode != null && MultiSelect_node.parentNode == Selected_node.parentNode)
	        }// if(Selected_node != null && MultiSelect_node != null)
			}catch{}
			return bRet_Val;
		}

		// Multi Selection
		public bool MultiSelect{
			get{ return m_bMultiSelect;}
			set{ 
				// Leaving multi-select in HTML mode with the caret at level 2 switches back to
				// top-frame rendering.
				if(MultiSelect && !value)
				{
					// HTML.Mode. Dont want to leave the multi select.
					if((int)CORE_ApplicationMode == (int)enumApplicationMode.HTML)
					{
						if(CORE_SelectedNode.level == 2)
						{ 
							// Revert to the TopFrame Rendering.
							CORE_RenderMode = enumRenderMode.topFrame;// will not render the nodes until we confirm that the caret is in a paragraph.
						}
					}

				}
				
				m_bMultiSelect = value; 
	            if(!m_bMultiSelect)
	            {
	                // Turning off clears the anchor and both range collections so no stale range
	                // is drawn or copied.
	                m_MultiSelectNode = null;
	                m_MultiSelectNode_Caret = 0;
					m_MultiSelectNode_CaretPix = 0;
					m_MultiSelect_UpDownPos = 0;

					try{
						if(MultiBlockSelection)
						{ m_MultiBlockSelection_Collection.Clear();}
					}catch{}
					m_MultiBlockSelection_Collection = null;

					try{
						if(MultiLineSelection)
						{ m_MultiLineSelection_Collection.Clear();}
					}catch{}
					m_MultiLineSelection_Collection = null;

				    return;
	            }				
				// Turning on fixes the anchor at the current caret. The pixel value -9999 marks
				// the anchor pixel as not yet measured.
				m_MultiSelectNode = getSelectedNode();
				MultiSelectNode_Caret = m_MultiSelectNode.caret;
				MultiSelectNode_CaretPix = -9999;
			}
		}		

		
		public int MultiSelectNode_Caret
		{
			get{ return m_MultiSelectNode_Caret; }
			set{ m_MultiSelectNode_Caret = value; }
		}

		public int MultiSelectNode_CaretPix
		{
			set{ m_MultiSelectNode_CaretPix = value; }
		}

	    /*-----------------------------------
	      Returns the root node.
	    * ----------------------------------*/    
	    public CNode RootNode
	    {
	        get{ return CORE_RootNode;}
	    }

		/*-----------------------------------
		  Returns the RowNode. ( For High Lighting ).
		* ----------------------------------*/    
		public CNode RowNode
		{
			get{ return m_SelectedRowNode;}
		}

    
	    private CNode _ReturnSelectedNode()
	    {
	        try
	        {
                // A missing or deleted selection falls back to the home node so callers are always
                // given a node when one exists.
                if (CORE_SelectedNode == null || CORE_SelectedNode.bDeleted)
	            {
	                try{ 
						
						CORE_SelectedNode =  GetHomeNode(); 
						
					}catch{} 
	            }
	        }catch{}
            return CORE_SelectedNode;
	    }

		/*-----------------------------------
		  fn_getSelectedNode - This function returns the selected node.
		  It also sets the caret position if a carriage returns falls
		  in the middle of a text node.
		  If the selected Node is null then the SelectedNode is set to the 
		  Home node and that becomes the selectedNode.
		* ----------------------------------*/
		public CNode getSelectedNode()
		{
			try{
            if(CORE_SelectedNode == null || CORE_SelectedNode.bDeleted)
			{
				try{CORE_SelectedNode = GetHomeNode();}catch{}

			} // if(CORE_SelectedNode == null)

            if(CORE_SelectedNode != null)
            {
                 if(CORE_SelectedNode.mType != null)
				 {
                    if(IsEditableText(CORE_SelectedNode))
                    {
                        // check for wrap case. 
						CStyleAttributes styleAttrib = CORE_SelectedNode.styleAttributes;

                        // A negative caretPix holds a pending pixel offset, from wrapping or a
                        // click, that still has to be turned into a character caret. Literals add
                        // the opening-quote width first.
                        if(CORE_SelectedNode.caretPix < 0 && CORE_Graphics != null)
                        {
                            int pixCaretPos = -1 * CORE_SelectedNode.caretPix;

							try{
								if(CORE_SelectedNode.mType.MathML_Type == enumType.m_literal)
								{
									pixCaretPos += ((CStringLiteral)(CORE_SelectedNode.layout)).lquote_w;

								}
							}catch{}

                            // We dont need a left frame offset anymore since we are adjusting for the style attributes.
                            int prev_x = CORE_SelectedNode.layout.x();
                            int end_x = 0;
                            if(CORE_SelectedNode.text.Length < 1)
                            {
                                CORE_SelectedNode.caret = 0;
                                CORE_SelectedNode.caretPix = 0;
                                return _ReturnSelectedNode();
                            }
                            else if(CORE_SelectedNode.text.Length == 1)
                            {
                                int pos;
                                pos = CORE_Graphics.MeasureStringWidth(CORE_SelectedNode, styleAttrib, CORE_SelectedNode.text.Substring(0,1));
                                // A single character snaps by its midpoint. With width 8, offsets
                                // 5 and up give caret 1 and 4 or less give caret 0.
                                if(pixCaretPos > pos/2)
                                {
                                    CORE_SelectedNode.caret = 1;
                                    CORE_SelectedNode.caretPix = pixCaretPos;
                                }
                                else
                                {
                                    CORE_SelectedNode.caret = 0;
                                    CORE_SelectedNode.caretPix = 0;
                                }
                                return _ReturnSelectedNode();
                            }
                            int prev_pos = 0;
                            int pos1 = 0;
                            // This walks the prefix widths until one reaches the offset, then
                            // snaps to the nearer edge of that character. With prefixes 0,6,14 and
                            // offset 11, the second character (6..14) is hit, and 11 > 6+4 gives
                            // caret 2 and caretPix 14.
                            for(int i = 1;i <= CORE_SelectedNode.text.Length;i++)
                            {
                                pos1 = CORE_Graphics.MeasureStringWidth(CORE_SelectedNode, styleAttrib, CORE_SelectedNode.text.Substring(0,i));
                                // A zero width means measuring cannot be done, so the caret is
                                // left unchanged.
                                if(pos1 == 0)
                                { return _ReturnSelectedNode(); }

                                end_x = CORE_SelectedNode.layout.x() + pos1;
                                if(prev_x < CORE_SelectedNode.layout.x() + pixCaretPos && 
                                    pixCaretPos + CORE_SelectedNode.layout.x() <= end_x)
                                {
                                    if(pos1 > prev_pos && prev_x + (pos1 - prev_pos) / 2 < CORE_SelectedNode.layout.x() + pixCaretPos && 
                                        pixCaretPos + CORE_SelectedNode.layout.x() <= end_x)
                                    {
                                        CORE_SelectedNode.caret = i;
                                        CORE_SelectedNode.caretPix = end_x - CORE_SelectedNode.layout.x();
                                    }
                                    else
                                    {
                                        CORE_SelectedNode.caret = i-1;
                                        CORE_SelectedNode.caretPix = prev_x - CORE_SelectedNode.layout.x();
                                    }
                                    return _ReturnSelectedNode();
                                }
                                prev_x = end_x;
                                prev_pos = pos1;
                            }
                        }else
                        {
                            if(CORE_SelectedNode.text != null)
                            {
                                if(CORE_SelectedNode.text.Length > 0)
                                {
                                    int caretPos;
                                    // When caretPix is already valid it is recomputed from the
                                    // caret as the width of the text before it.
                                    caretPos = CORE_Graphics.MeasureStringWidth(CORE_SelectedNode, styleAttrib, CORE_SelectedNode.text.Substring(0,CORE_SelectedNode.caret));

									CORE_SelectedNode.caretPix = caretPos;
                                }else
                                {
                                    // default caretPix is zero.
                                    CORE_SelectedNode.caretPix = 0;
                                 }
                            }
                        } // end-else
                    } // end-if(IsEditableText(CORE_SelectedNode))
                } // if(CORE_SelectedNode.mType != null)         
            }// end if(CORE_SelectedNode != null)
			}catch{}

            return _ReturnSelectedNode();
		}// end fn

		/*-----------------------------------
		  This function returns the selected node.
		* ----------------------------------*/
		public CNode getMultiSelectNode()
		{
			return m_MultiSelectNode;
		}
		/*-----------------------------------
		  This function returns the selected node.
		* ----------------------------------*/
		public int getMultiSelectNode_Caret()
		{
			return m_MultiSelectNode_Caret;
		}

		public CSelection_Collection createSelectionCollection(CNode node1, int caret1,
															   CNode node2, int caret2, bool bSwap)
		{
			CSelection_Collection cSelColl = null;
            cSelColl = new CSelection_Collection(); // Set the function name and args inside this constructor
			cSelColl.bSwapNodes = bSwap;

			// node1 and node2 must be siblings with node1 first; the walk follows nextSibling from
			// node1 until it reaches node2. A null parent on node1 throws here.
			cSelColl.m_namespace = node1.parentNode.mType.Namespace;
			cSelColl.m_parentNode = node1.parentNode;

			CNode tempNode = null;
			tempNode = node1;
			bool bDone = false;


			while(tempNode != null && !bDone)
			{
				bool bTextHandled = false;

				if(tempNode == node1 || tempNode == node2)
				{
					if(IsEditableText(tempNode) && tempNode.parentNode != null && tempNode.bVisible)
					{
						if(IsHTMLParagraphLikeNode_or_TD(tempNode.parentNode) ||
							tempNode.mType.Namespace == enumNamespace.mathML)
						{
							bTextHandled = true;

							if(tempNode.text != null && tempNode.text.Length > 0)
							{

								int caret1_pos = 0;
								int caret2_pos = 0;

								if(tempNode == node1 && tempNode == node2)
								{
									caret1_pos = caret1;
									caret2_pos = caret2;

									// A negative end caret means the end of the node, caretMax.
									if(caret2_pos < 0)
									{ caret2_pos = tempNode.caretMax; }

									if(caret1_pos > caret2_pos) // If this is reverse selection.
									{
										int temp_caret = caret2_pos;
										caret2_pos = caret1_pos;
										caret1_pos = temp_caret;
										cSelColl.bSwapCaretPos = true;
									}

									// Equal carets give an empty range, so nothing is added.
									if(caret2_pos > caret1_pos)
									{
										cSelColl.m_CaretPos_Start = caret1_pos;
										cSelColl.m_CaretPos_End = caret2_pos;
										cSelColl.add(tempNode); // might as well save this one.
									}

								}else if(tempNode == node1)
								{
									caret1_pos = caret1;
									if(caret1_pos < 0)
									{caret1_pos = 0;}

									cSelColl.m_CaretPos_Start = caret1_pos;
									cSelColl.add(tempNode);
								}else if(tempNode == node2)
								{
									caret2_pos = caret2;
									if(caret2_pos < 0)
									{ caret2_pos = tempNode.caretMax; }

									cSelColl.m_CaretPos_End = caret2_pos;
									cSelColl.add(tempNode);
								}
							}									
						}
					} // if(IsEditableText(tempNode))
				}// if(tempNode == node1 || tempNode == node2)

				if(!bTextHandled)
				{
					// This check has to be there for the corrsponding 
					// math nodes. Cuz m_tr or m_td are not picked up.
					if(tempNode == node1 && tempNode == node2)
					{
						int caret1_pos = 0;
						int caret2_pos = 0;

						caret1_pos = caret1;
						caret2_pos = caret2;

						if(caret2_pos < 0)
						{ caret2_pos = tempNode.caretMax; }

						if(caret1_pos > caret2_pos) // If this is reverse selection.
						{
							int temp_caret = caret2_pos;
							caret2_pos = caret1_pos;
							caret1_pos = temp_caret;
						}
						else
						{cSelColl.bSwapCaretPos = true;}

						if(caret2_pos > caret1_pos)
						{
							cSelColl.m_CaretPos_Start = caret1_pos;
							cSelColl.m_CaretPos_End = caret2_pos;
							cSelColl.add(tempNode); // might as well save this one.
						}

					} else
					{
						// Middle nodes are added whole. node2 is added only when the range runs to
						// its end, otherwise the end caret becomes caretMax of the node before it.
						if(tempNode != node2)
						{
							cSelColl.add(tempNode); 
						}

						if(tempNode == node2)
						{
							if(caret2 == tempNode.caretMax)
							{
								cSelColl.m_CaretPos_End = tempNode.caretMax;
								cSelColl.add(tempNode);

								if(tempNode == node1)
								{ cSelColl.m_CaretPos_Start = 0;}

							}else if(tempNode == node1)
							{
								cSelColl.m_CaretPos_End = node1.caretMax;
								cSelColl.m_CaretPos_Start = 0;
							}else
							{
								if(tempNode.previousSibling != null)
								{
									cSelColl.m_CaretPos_End = tempNode.previousSibling.caretMax;
								}
							}
						}

					}// if(tempNode == node1 && tempNode == node2)
				}// if(!bTextHandled)

				if(tempNode == node2 )
				{ bDone = true; }else
				{ tempNode = tempNode.nextSibling; }
			}		

			return cSelColl;
		}

		/*---------------------------------
		  This returns a list of selected nodes in order.
		  How to do this ...
		  1. Use the multiSelectNode and SelectNode and
		     determine which node comes first in the siblings.
		  2. create a loop from the beginning to end and 
		     add the CSelection items to the list of selected 
		     items.
		-----------------------------------*/
		public CSelection_Collection getSelectedNodes()
		{
			CSelection_Collection cSelColl = null;
			try
			{
				if(CORE_SelectedNode != null && MultiSelect)
				{
					CNode node1, node2 ;
					CNode tempSelectedNode = getSelectedNode();
					CNode tempMultiSelectedNode = getMultiSelectNode();
			
					// Do some work here to determine which is first
					// and which is the second and what not..
					node1 = getSelectedNode();
					node2 = getMultiSelectNode();

					// Only sibling ranges are collected; ends under different parents give a null
					// collection.
					if(node1.parentNode != null && node2.parentNode != null && node1.parentNode == node2.parentNode)
					{
						int caret1 = 0;
						int caret2 = 0;

						if(node1 == node2)
						{
							// find out if the selected caret comes before or after the multi select caret
							caret1 = node1.caret;
							caret2 = m_MultiSelectNode_Caret;
							// Within one node the smaller caret becomes the start, and bSwap
							// records that the anchor came after the caret.
							if(caret1 > caret2)
							{
								node1 = tempMultiSelectedNode;
								node2 = tempSelectedNode;
								caret1 = m_MultiSelectNode_Caret;								
								caret2 = node2.caret;

								cSelColl = createSelectionCollection(node1,
																	 caret1,
																	 node2,
																	 caret2,true);
							}
							else
							{
								caret1 = node1.caret;
								caret2 = m_MultiSelectNode_Caret;

								cSelColl = createSelectionCollection(node1,
																	 caret1,
																	 node2,
																	 caret2,false);				
							}
						}
			
						else if(node1.index > node2.index) 
						{
							node1 = tempMultiSelectedNode;
							node2 = tempSelectedNode;
							caret1 = m_MultiSelectNode_Caret;								
							caret2 = node2.caret;

							cSelColl = createSelectionCollection(node1,
																 	 caret1,
																	 node2,
																	 caret2,true);
						}
						else
						{
							caret1 = node1.caret;
							caret2 = m_MultiSelectNode_Caret;

							cSelColl = createSelectionCollection(node1,
																	caret1,
																	node2,
																	caret2,false);			
						}
        			}// if(node1.parentNode != null && node2.parentNode != null && node1.parentNode == node2.parentNode)
				}// if(CORE_SelectedNode != null && MultiSelect != false)
			}catch{cSelColl = null;}

			return cSelColl;
		}

		/*-----------------------------------
	      sets the section number Capability in the editor.
		* ----------------------------------*/
	    public bool SectionNumbering
	    {
	        get
			{
				bool _SectionNumbering = false;

				// Section numbering applies only in HTML mode and reads false when the document
				// properties are missing.
				if( applicationMode == enumApplicationMode.HTML )
				{
					try
					{
						_SectionNumbering = CORE_DocumentProperties.Numbering.Section_Numbering;
					}catch{}
				}
				return _SectionNumbering;
			}
		}

		/*-----------------------------------
		  This function is used to set the node id of a particular Section.
		* ----------------------------------*/
		private void setSectionID(CNode node)
		{
			// refer to SectionFrame.cs - AddNewSectionNode() function
			// These can be verified in the CValidateH_Ids.cs

			try{
			string newSectionID = "";
			if(node.mAttributes == null)
			{
				node.mAttributes = new CAttributeList();
			}

			CAttribute attrib = null;
			node.mAttributes.reset();
			attrib = node.mAttributes.getNamedAttribute("id");
			// An existing id is never replaced; a new one is made unique by a fresh GUID after the
			// "SECTION." prefix.
			if(attrib == null)
			{
				newSectionID = "SECTION." + System.Guid.NewGuid().ToString();
				node.mAttributes.setAttribute("id",newSectionID);
			}
			}catch{}
		}// eof function.

		/*-----------------------------------
		  This function is used to get the node id of a particular Section.
		* ----------------------------------*/
		public string getSectionID(CNode node)
		{
			string SectionID = "";
			
			// The attribute list is created if missing, so reading an id leaves the node with a
			// non-null list.
			if(node.mAttributes == null)
			{ node.mAttributes = new CAttributeList(); }
			
			// This will only be called once. In the setDocument. After that
			// every time the user switches the Panels 
			// again we will first check for the ID and if
			// the id is not null then we will return it.
			// There might be a need for checking for for doubles here.

			CAttribute attrib = null;
			node.mAttributes.reset();
			attrib = node.mAttributes.getNamedAttribute("id");
			if(attrib != null)
			{
				SectionID = attrib.val;
			}
			// An empty string is returned when the node has no id attribute.
			return SectionID;
		}

		/*-----------------------------------
		  This function is used to get the Node with the Given ID.	
		* ----------------------------------*/
		public CNode getNodeById(string sID)
		{
			CNode node = null;			
			node = CORE_IDList.getNode(sID);
			return node;			
		}

		// green thing <-> black thing.
		public bool MultiLineSelection
		{
			set 
			{
				if(CORE_ApplicationMode == enumApplicationMode.MathML && IsMathMultiline && 
					value != false)
				{
					// Building the line collection may fail or return null; either way the whole
					// multi-select is cancelled.
					try{m_MultiLineSelection_Collection = MultiLineSelection_create();}catch{m_MultiLineSelection_Collection = null; MultiSelect = false;}

					if(m_MultiLineSelection_Collection == null)
					{ MultiSelect = false; return;}
				}else
				{
					if(m_MultiLineSelection_Collection != null)
					{m_MultiLineSelection_Collection = null;}
				}
			}

			get
			{
				try
				{
					// This reports true only in multiline MathML mode while a line collection
					// exists.
					if(CORE_ApplicationMode == enumApplicationMode.MathML && IsMathMultiline && m_MultiLineSelection_Collection != null)
					{ return true; }
				}
				catch{}
				return false;
			}
		}

} // end CMath_class
}
