/*
 * Lays out a base with a superscript, a subscript or both, chosen from the node's MathML type;
 * under, over and underover use the same layouts. The constructor wraps child 0 as center and the
 * other children as exp or sub in CRect objects, and links them for up and down navigation. It
 * then runs calcSize and asignToNodes. calcSize sizes the whole box, picking formulas by whether
 * each part's height lies within tolerance of its norm height, and calcPos later places the parts
 * using the same tests.
 */
using System;
using Microsoft.Win32;
using System.Drawing;

using MathEdit.Node;

namespace MathEdit.SubSupTerm
{
  public class CSupSubTerm
  {

	  private MathEdit.Graphics.CGraphics m_Graphics;
	  private MathEdit.Node.CNode node;

	  #region Inicializacion de Miembros Internos

	  public bool PRESCRIPT=false;

	  /// <summary>
	  /// Origin of the whole term, set only by calcPos. calcSize reads y only inside differences,
	  /// where it cancels out.
	  /// </summary>
	  public int x=0;

	  public int y=0;

	  /// <summary>
	  /// Outer size of the term. b is the baseline's distance from the top, since calcPos puts the
	  /// center's top at y + b - center.b.
	  /// </summary>
	  public int w=0;

	  public int h=0;

	  public int b=0;

	  // MATHML VARIABLES
	  private double dframe_h = 0.2;
	  /// <summary>
	  /// Factors that calcSize applies to the center's norm box: dframe_h and the r_shift factors
	  /// scale its width, while dframe_v and the base_shift factors scale its height. With dframe_v
	  /// at 0, frame_v always comes out 0.
	  /// </summary>
	  private double dframe_v = 0;
	  private double dexp_r_shift = 0.2;
	  private double dexp_base_shift = 0.45;
	  private double dsub_base_shift = 0.2;
	  private double dsub_r_shift = 0.2;

	  /// <summary>
	  /// Fractions of a part's norm height within which its actual height counts as normal.
	  /// dtolerance_subsup applies to the subscript when both scripts are present.
	  /// </summary>
	  private double dtolerance = 0.5;
	  private double dtolerance_exp = 0.8;
	  private double dtolerance_sub = 0.8;
	  private double dtolerance_subsup = 0.3;

	  /// <summary>
	  /// Pixel values derived from the factors above. They are recomputed at the start of every
	  /// calcSize, so an amount added to sub_base_shift by a collision does not carry over to the
	  /// next call.
	  /// </summary>
	  private int frame_h = 0;
	  private int frame_v = 0;
	  private int exp_r_shift = 0;
	  private int sub_r_shift = 0;
	  private int exp_base_shift =0;
	  private int sub_base_shift = 0;

	  /// <summary>
	  /// Stays subsup for any MathML type that the constructor's switch does not list.
	  /// </summary>
	  private enum_mode mode = enum_mode.subsup;
	  /// <summary>
	  /// Set by the constructor from the children. calcSize, calcPos and tolerance assume center is
	  /// present, plus exp or sub as the mode needs, and dereference them without checks.
	  /// </summary>
	  private CRect center = null;
	  private CRect sub = null;
	  private CRect exp = null;

	  #endregion


	
    public CSupSubTerm(MathEdit.Node.CNode _node,MathEdit.Graphics.CGraphics Graphics)
    {
		m_Graphics = Graphics;
      node = _node;

		// m_under and m_sub give sub, m_over and m_sup give sup, and m_underover and m_subsup give
		// subsup.
		switch (node.mType.MathML_Type)
		{
			case Types.enumType.m_under:
				mode=enum_mode.sub;
				break;
			case Types.enumType.m_over:
				mode=enum_mode.sup;
				break;
			case Types.enumType.m_underover:
				mode=enum_mode.subsup;
				break;
			case Types.enumType.m_sup:
				mode=enum_mode.sup;
				break;
			case Types.enumType.m_sub:
				mode=enum_mode.sub;
				break;
			case Types.enumType.m_subsup:
				mode=enum_mode.subsup;
				break;
		}

      if (node.hasChildNodes())
      {
        CNode child;
        CNodeList childs=node.getChildNodes();
        child = childs.getNextNode();

        while(child!=null)
        {
          // Children are told apart by index. 0 is the base. 1 is the only script in sup or sub
          // mode and the subscript in subsup mode. 2 is the superscript in subsup mode.
          if (child.index==0)
          {
            setCenter(child,m_Graphics);
          }
          else if ( mode==enum_mode.sup && (child.index==1) || mode==enum_mode.subsup && (child.index==2))
          {
            if (child.previousSibling!=null)
            {
              if (child.index==1)
              {
                child.downNode=child.previousSibling;
                child.previousSibling.upNode=child;
              }
              else if (child.index==2)
              {
                // In subsup mode the sibling two back is the base, so the superscript links down
                // to the base and skips the subscript at index 1.
                if (child.previousSibling.previousSibling!=null)
                {
                  child.previousSibling.previousSibling.upNode=child;
                  child.downNode=child.previousSibling.previousSibling;
                }
              }
            }
            setExp(child,m_Graphics);
          }
          else if ( mode==enum_mode.sub && (child.index==1) || mode==enum_mode.subsup && (child.index==1))
          {
            if (child.previousSibling!=null)
            {
              // The subscript's previous sibling is the base, which takes the subscript as its
              // downNode.
              child.upNode=child.previousSibling;
              child.previousSibling.downNode=child;
            }
            setSub(child,m_Graphics);
          }

          child=childs.getNextNode();
        }
      }


		// calcSize must run before asignToNodes. The positions written here are still 0 because
		// calcPos has not run. calcPos only updates the rectangles, so the layouts get real
		// positions only if asignToNodes runs after it.
		this.calcSize();
		this.asignToNodes();
    }
	  public void setCenter(MathEdit.Node.CNode node,MathEdit.Graphics.CGraphics Graphics)
    {
      center=new CRect(node,Graphics);
    }

    public void setSub(MathEdit.Node.CNode node,MathEdit.Graphics.CGraphics Graphics)
    {
      sub=new CRect(node,Graphics);
    }
    public void setExp(MathEdit.Node.CNode node,MathEdit.Graphics.CGraphics Graphics)

    {
      exp=new CRect(node,Graphics);
    }

    /// <summary>
    /// Sets w, h and b from the parts' sizes but sets no part's x or y. Each mode has one formula
    /// per combination of normal and abnormal parts. Example: a center norm box of 10 by 20 gives
    /// frame_h, exp_r_shift and sub_r_shift of 2, exp_base_shift 9, sub_base_shift 4 and frame_v 0.
    /// </summary>
    public void calcSize()
    {
			double aux = 0d;
		aux = dframe_h * center.norm.w;
		aux = Math.Round( aux );
      frame_h = (int) aux;
		aux = dframe_v * center.norm.h;
		aux = Math.Round( aux );
      frame_v = (int) aux;

		aux = dexp_r_shift * center.norm.w;
		aux = Math.Round( aux );
		exp_r_shift = (int) aux;
		aux = dsub_r_shift * center.norm.w;
		aux = Math.Round( aux );
		sub_r_shift = (int) aux;
		aux = dexp_base_shift * center.norm.h;
		aux = Math.Round( aux );
		exp_base_shift = (int) aux;
		aux = dsub_base_shift * center.norm.h;
		aux = Math.Round( aux );
		sub_base_shift = (int) aux;
		 switch (mode)
		 {
			 // All parts normal: the superscript's baseline sits exp_base_shift above the
			 // center's. Example: center 10x20 with baseline 15, exp 6x10 with baseline 8, norms
			 // equal. Then w = 2+10+2+6+2 = 22, b = max(8+9, 15) = 17 and h = 17+5 = 22. calcPos
			 // later puts the center's top at 2 and the exp's top at 0.
			 case enum_mode.sup:
				 if (this.diff(center.h,center.norm.h)< this.tolerance(enum_type.center) &&
					 this.diff(exp.h,exp.norm.h)<this.tolerance(enum_type.exp))
				 {
					 w=(frame_h+center.w+exp_r_shift+exp.w+frame_h);
					 b=(frame_v+Math.Max(exp.b+exp_base_shift,center.b));
					 h=(b+(center.h-center.b)+frame_v);
					}
				 else if (diff(center.h,center.norm.h)< tolerance(enum_type.center))
				 {
					 // Abnormal superscript over a normal center. A taller one is placed so the
					 // center's middle lines up with its bottom. A shorter one is placed so the
					 // center's top lines up with its middle.
					 if (exp.h>exp.norm.h)
					 {
						 w=(frame_h+center.w+exp_r_shift+exp.w+frame_h);
						 b=(frame_v+(exp.h+center.b-center.h/2));
						 h=(b+(center.h-center.b)+frame_v);
					 }
					 else 
					 {
						 w=(frame_h+center.w+exp_r_shift+exp.w+frame_h);
						 b=(frame_v+(exp.h/2+center.b));
						 h=(b+(center.h-center.b)+frame_v);
					 }
				 }
				 else 
				 {
					 // Abnormal center: the superscript's bottom overlaps the center's top by
					 // exp_base_shift.
					 w=(frame_h+center.w+exp_r_shift+exp.w+frame_h);
					 b=(frame_v+(exp.h-exp_base_shift+center.b));
					 h=(b+(center.h-center.b)+frame_v);
				 }
				 break;
			 case enum_mode.sub:
				 // The subscript's baseline sits sub_base_shift below the center's. h reaches down
				 // to whichever part extends lower below the baseline, the center or the
				 // subscript.
				 if (diff(center.h,center.norm.h)< tolerance(enum_type.center) && diff(sub.h,sub.norm.h)<tolerance(enum_type.sub))
				 {


					 w=(frame_h+center.w+sub_r_shift+sub.w+frame_h);
					 b=(frame_v+center.b);
					 h=(b+
						 (Math.Max(center.h-center.b,sub.h-sub.b+sub_base_shift))+
						 frame_v);
				 }
				 else if (diff(center.h,center.norm.h)< tolerance(enum_type.center))
				 {

					 // A taller subscript starts at the center's middle. A shorter one is centred
					 // on the center's bottom edge.
					 if (sub.h>sub.norm.h)
					 {
						 w=(frame_h+center.w+sub_r_shift+sub.w+frame_h);
						 b=(frame_v+center.b);
						 h=(b+(-center.b+center.h/2+sub.h)+frame_v);
					 }
					 else 
					 {
						 w=(frame_h+center.w+sub_r_shift+sub.w+frame_h);
						 b=(frame_v+center.b);
						 h=(b+(center.h-center.b)+sub.h/2+frame_v);
					 }
				 }
				 else 
				 {
					 // Abnormal center: the subscript's top overlaps the center's bottom by
					 // sub_base_shift.
					 w=(frame_h+center.w+sub_r_shift+sub.w+frame_h);
					 b=(frame_v+center.b);
					 h=(b+(center.h-center.b)+sub.h-sub_base_shift+frame_v);
				 }
				 break;
			 case enum_mode.subsup:
				 if (diff(center.h,center.norm.h)< tolerance(enum_type.center) && 
					 diff(exp.h,exp.norm.h)<tolerance(enum_type.exp) && 
					 diff(sub.h,sub.norm.h)<tolerance(enum_type.subsup))
				 {


					 // Width takes the wider of the two scripts, since both start at the same x
					 // after the center.
					 w=(frame_h+
						 center.w+
						 Math.Max(exp_r_shift+exp.w,sub_r_shift+sub.w)+
						 frame_h);
					 b=(frame_v+
						 Math.Max(exp.b+exp_base_shift,center.b));
					 h=(b+(Math.Max(center.h-center.b,sub.h-sub.b+sub_base_shift))+
						 frame_v);

					 
					 // aux1 is the superscript's top and aux2 the subscript's top, as calcPos
					 // places them. If the superscript's bottom passes aux2, sub_base_shift grows
					 // by the overlap and pushes the subscript down. Example: center height 20
					 // with baseline 15, exp height 10 with baseline 4, sub baseline 8, shifts 9
					 // and 4. Then aux1 = 2 and aux2 = 11; since 12 > 11, the shift becomes 5 and
					 // h goes from 21 to 22.
					 int aux1 = y+b-exp_base_shift-exp.b;
					 int aux2 = y+b+sub_base_shift-sub.b;

					 if (aux1+exp.h>aux2)
					 {
						 sub_base_shift += (aux1+exp.h-aux2);
						 h=(b+(Math.Max(center.h-center.b,sub.h-sub.b+sub_base_shift))+
							 frame_v);
					 }
				 }
				 else if (this.diff(center.h,center.norm.h)< tolerance(enum_type.center) && 
					 this.diff(exp.h,exp.norm.h)<tolerance(enum_type.exp))
				 {
					 // Abnormal subscript: a taller one starts at the center's middle, and a
					 // shorter one is centred on the center's bottom edge. calcPos hangs it from
					 // the box bottom, with its top at h - frame_v - sub.h.
					 if (sub.h>sub.norm.h)
					 {
						 w=(frame_h+
							 center.w+
							 Math.Max(exp_r_shift+exp.w,sub_r_shift+sub.w)+
							 frame_h);
						 b=(frame_v+
							 Math.Max(exp.b+exp_base_shift,center.b));
						 h=(b+(-center.b+center.h/2+sub.h)+
							 frame_v);


						 // If the superscript's bottom falls below the subscript's top, h grows by
						 // the overlap. Because the subscript is placed from the bottom, this
						 // moves it down by the same amount.
						 int aux1 = y+b-exp_base_shift-exp.b;
						 int aux2 = y+h-sub.h-frame_v;
						 if (aux1+exp.h>aux2)
						 {
							 h+=(aux1+exp.h-aux2);
						 }
					 }
					 else 
					 {
						 w=(frame_h+
							 center.w+
							 Math.Max(exp_r_shift+exp.w,sub_r_shift+sub.w)+
							 frame_h);
						 b=(frame_v+
							 Math.Max(exp.b+exp_base_shift,center.b));
						 h=(b+(center.h-center.b)+sub.h/2+frame_v);

						 int aux1 = y+b-exp_base_shift-exp.b;
						 int aux2 = y+h-sub.h-frame_v;
						 if (aux1+exp.h>aux2)
						 {
							 h+=(aux1+exp.h-aux2);
						 }

					 }
				 }
				 else if (diff(center.h,center.norm.h)< tolerance(enum_type.center) && 
					 diff(sub.h,sub.norm.h)<tolerance(enum_type.subsup))
				 {
					 
					 // Abnormal superscript with a normal center and subscript. The superscript
					 // sits at the top. A taller one puts the center's middle at its bottom, and a
					 // shorter one puts the center's top at its middle, as in sup mode.
					 if (exp.h>exp.norm.h)
					 {
						 w=(frame_h+
							 center.w+
							 Math.Max(exp_r_shift+exp.w,sub_r_shift+sub.w)+
							 frame_h);
						 b=(frame_v+
							 (exp.h+center.b-center.h/2));
						 h=(b+(Math.Max(center.h-center.b,sub.h-sub.b+sub_base_shift))+frame_v);
						 
						 // Same collision rule as above, with the superscript's top at frame_v and
						 // the subscript hanging from the bottom.
						 int aux1 = y+frame_v;
						 int aux2 = y+h-sub.h-frame_v;
						 if ((aux1+exp.h)>aux2)
						 {
							 h+=(aux1+exp.h-aux2);
						 }
						 
					 }
					 else 
					 {
						 w=(frame_h+
							 center.w+
							 Math.Max(exp_r_shift+exp.w,sub_r_shift+sub.w)+
							 frame_h);
						 b=(frame_v+
							 exp.h/2+center.b);
						 h=(b+(Math.Max(center.h-center.b,sub.h-sub.b+sub_base_shift))+frame_v);
						 
						 int aux1 = y+frame_v;
						 int aux2 = y+h-sub.h-frame_v;
						 if (aux1+exp.h>aux2)
						 {
							 h+=(aux1+exp.h-aux2);
						 }
						 
					 }
				 }
				 else 
				 {
					 // Both scripts abnormal over a normal center. The box height is exactly the
					 // two scripts stacked, with the center's middle at the superscript's bottom.
					 if (diff(center.h,center.norm.h)< tolerance(enum_type.center))
					 {
						 w=(frame_h+
							 center.w+
							 Math.Max(exp_r_shift+exp.w,sub_r_shift+sub.w)+
							 frame_h);
						 b=(frame_v+
							 exp.h+
							 (center.b-center.h/2));
						 h=(frame_v+exp.h+sub.h+frame_v);
					 }
					 else 
					 {
						 // Abnormal center: the scripts overlap its top and bottom edges by
						 // exp_base_shift and sub_base_shift, then the collision rule applies.
						 w=(frame_h+
							 center.w+
							 Math.Max(exp_r_shift+exp.w,sub_r_shift+sub.w)+
							 frame_h);
						 b=(frame_v+
							 exp.h+
							 (center.b-exp_base_shift));
						 h=(b+(center.h-center.b)+sub.h+frame_v-sub_base_shift);

						 
						 int aux1 = y+frame_v;
						 int aux2 = y+h-sub.h-frame_v;
						 if (aux1+exp.h>aux2)
						 {
							 h+=(aux1+exp.h-aux2);
						 }
						 
					 }
				 }
				 break;
		 }
		} 

    /// <summary>
    /// Places the parts inside a box whose top-left is (x, y), using w, h and b from calcSize. It
    /// repeats calcSize's tests, so call it only after calcSize. The center starts at x + frame_h
    /// with its baseline on y + b, and each script starts after the center plus its r_shift.
    /// </summary>
    public void calcPos( int x , int y )
	  {
		this.x=x;
		this.y=y;
        switch (mode)
        {
          case enum_mode.sup:
              if (diff(center.h, center.norm.h) < tolerance(enum_type.center) &&
                  diff(exp.h, exp.norm.h) < tolerance(enum_type.exp))
              {

                  center.x = (this.x + frame_h);
                  center.y = (this.y + b - center.b);

                  exp.x = (this.x + frame_h + center.w + exp_r_shift);
                  // The superscript's baseline sits exp_base_shift above the shared baseline.
                  exp.y = (this.y + b - exp_base_shift - exp.b);

              }
              else if (diff(center.h, center.norm.h) < tolerance(enum_type.center))
              {

                  center.x = (this.x + frame_h);
                  center.y = (this.y + b - center.b);

                  exp.x = (this.x + frame_h + center.w + exp_r_shift);
                  // In both remaining cases the superscript is placed against the top of the box.
                  exp.y = (this.y + frame_v);
              }
              else
              {

                  center.x = (this.x + frame_h);
                  center.y = (this.y + b - center.b);

                  exp.x = (this.x + frame_h + center.w + exp_r_shift);
                  exp.y = (this.y + frame_v);
              }
              break;
          case enum_mode.sub:
              if (diff(center.h, center.norm.h) < tolerance(enum_type.center) &&
                  diff(sub.h, sub.norm.h) < tolerance(enum_type.sub))
              {

                  center.x = (this.x + frame_h);
                  center.y = (this.y + b - center.b);

                  sub.x = (this.x + frame_h + center.w + sub_r_shift);
                  // Normal parts put the subscript's baseline sub_base_shift below the shared
                  // baseline. Otherwise the subscript hangs from the bottom of the box.
                  sub.y = (this.y + b + sub_base_shift - sub.b);
              }
              else if (diff(center.h, center.norm.h) < tolerance(enum_type.center))
              {

                  center.x = (this.x + frame_h);
                  center.y = (this.y + b - center.b);

                  sub.x = (this.x + frame_h + center.w + sub_r_shift);
                  sub.y = (this.y + h - frame_v - sub.h);

              }
              else
              {

                  center.x = (this.x + frame_h);
                  center.y = (this.y + b - center.b);

                  sub.x = (this.x + frame_h + center.w + sub_r_shift);
                  sub.y = (this.y + h - frame_v - sub.h);
              }
              break;
          case enum_mode.subsup:
              if (diff(center.h, center.norm.h) < tolerance(enum_type.center) &&
                  diff(exp.h, exp.norm.h) < tolerance(enum_type.exp) &&
                  diff(sub.h, sub.norm.h) < tolerance(enum_type.subsup))
              {

                  center.x = (this.x + frame_h);
                  center.y = (this.y + b - center.b);

                  exp.x = (this.x + frame_h + center.w + exp_r_shift);
                  exp.y = (this.y + b - exp_base_shift - exp.b);

                  sub.x = (this.x + frame_h + center.w + sub_r_shift);
                  // Uses sub_base_shift as calcSize's collision check may have enlarged it.
                  sub.y = (this.y + b + sub_base_shift - sub.b);


              }
              else if (diff(center.h, center.norm.h) < tolerance(enum_type.center) &&
                  diff(exp.h, exp.norm.h) < tolerance(enum_type.exp))
              {
                  center.x = (this.x + frame_h);
                  center.y = (this.y + b - center.b);

                  exp.x = (this.x + frame_h + center.w + exp_r_shift);
                  exp.y = (this.y + b - exp_base_shift - exp.b);

                  sub.x = (this.x + frame_h + center.w + sub_r_shift);
                  // From here on, an abnormal subscript hangs from the bottom, and an abnormal
                  // superscript or center puts the superscript at the top.
                  sub.y = (this.y + h - frame_v - sub.h);
              }
              else if (diff(center.h, center.norm.h) < tolerance(enum_type.center) &&
                  diff(sub.h, sub.norm.h) < tolerance(enum_type.subsup))
              {
                  center.x = (this.x + frame_h);
                  center.y = (this.y + b - center.b);

                  exp.x = (this.x + frame_h + center.w + exp_r_shift);
                  exp.y = (this.y + frame_v);

                  sub.x = (this.x + frame_h + center.w + sub_r_shift);
                  sub.y = (this.y + h - frame_v - sub.h);

              }
              else if (diff(center.h, center.norm.h) < tolerance(enum_type.center))
              {
                  center.x = (this.x + frame_h);
                  center.y = (this.y + b - center.b);

                  exp.x = (this.x + frame_h + center.w + exp_r_shift);
                  exp.y = (this.y + frame_v);

                  sub.x = (this.x + frame_h + center.w + sub_r_shift);
                  sub.y = (this.y + h - frame_v - sub.h);

              }
              else
              {
                  center.x = (this.x + frame_h);
                  center.y = (this.y + b - center.b);

                  exp.x = (this.x + frame_h + center.w + exp_r_shift);
                  exp.y = (this.y + frame_v);

                  sub.x = (this.x + frame_h + center.w + sub_r_shift);
                  sub.y = (this.y + h - frame_v - sub.h);

              }
              break;
        }
     }

	   /// <summary>
	   /// Copies this term's box and each part's box into its node's layout, through the same
	   /// layout setters that CRect read from. Which scripts are written depends on mode, matching
	   /// the parts the constructor set.
	   /// </summary>
	   public void asignToNodes()
	  {
		this.node.layout.x(this.x);
		this.node.layout.y(this.y);
		this.node.layout.w(this.w);
		this.node.layout.h(this.h);
		this.node.layout.b(this.b);

		this.center.node.layout.x(this.center.x);
		this.center.node.layout.y(this.center.y);
		this.center.node.layout.w(this.center.w);
		this.center.node.layout.h(this.center.h);
		this.center.node.layout.b(this.center.b);

		switch (mode)
		{
			case enum_mode.sup:
				this.exp.node.layout.x(this.exp.x);
				this.exp.node.layout.y(this.exp.y);
				this.exp.node.layout.w(this.exp.w);
				this.exp.node.layout.h(this.exp.h);
				this.exp.node.layout.b(this.exp.b);
				break;
			case enum_mode.sub:
				this.sub.node.layout.x(this.sub.x);
				this.sub.node.layout.y(this.sub.y);
				this.sub.node.layout.w(this.sub.w);
				this.sub.node.layout.h(this.sub.h);
				this.sub.node.layout.b(this.sub.b);
				break;
			case enum_mode.subsup:
				this.exp.node.layout.x(this.exp.x);
				this.exp.node.layout.y(this.exp.y);
				this.exp.node.layout.w(this.exp.w);
				this.exp.node.layout.h(this.exp.h);
				this.exp.node.layout.b(this.exp.b);
				this.sub.node.layout.x(this.sub.x);
				this.sub.node.layout.y(this.sub.y);
				this.sub.node.layout.w(this.sub.w);
				this.sub.node.layout.h(this.sub.h);
				this.sub.node.layout.b(this.sub.b);
				break;
		}

	  }
		/// <summary>
		/// Absolute difference, e.g. diff(18, 20) = 2. Compared with tolerance to decide whether a
		/// part has its normal height.
		/// </summary>
		public int diff(int a , int b)
		{
			int dif=a-b;
			if (dif<0)
				dif=-dif;

			return dif;
		}

		/// <summary>
		/// Scales the relevant norm height and rounds with Math.Round, which rounds halves to even.
		/// A center norm height of 20 gives 10, and one of 5 gives 2.5, rounded to 2. The exp and
		/// sub cases read those rectangles, so they must be set. subsup uses the subscript's norm
		/// height with the smaller factor 0.3.
		/// </summary>
		public int tolerance(enum_type type)
		{
			double aux = 0d;
			int tol = 0;
			switch(type)
			{
				case enum_type.center:
					aux = dtolerance*center.norm.h;
					aux = Math.Round( aux );

					tol=(int) aux;
					break;
				case enum_type.exp:
					aux = dtolerance_exp*exp.norm.h;
					aux = Math.Round( aux );

					tol=(int) aux;
					break;
				case enum_type.sub:
					aux = dtolerance_sub*sub.norm.h;
					aux = Math.Round( aux );

					tol=(int) aux;
					break;
				case enum_type.subsup:
					aux = dtolerance_subsup*sub.norm.h;
					aux = Math.Round( aux );

					tol=(int) aux;
					break;
			}
		return tol;
		}


  }
}
