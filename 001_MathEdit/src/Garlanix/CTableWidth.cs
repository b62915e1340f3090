namespace Garlanix{
using System;
using System.Collections;

	public class CTableWidth{

		const double tiny=0.001;

		public CTableWidth_Col[] m_cols;
		double[] m_ColWidth;

		ArrayList m_Colspans=null;

		int m_MaxWidth=0;
		int m_ColCount=0;

		bool m_bColWidthSet=false;
		bool m_bColspanSet=false;
		bool m_bColspanWidthSet=false;

		int m_CellSpacing=0;
		int m_Boder=0;

		bool m_FixedWidth=false;

		/// <summary>
		/// One CTableWidth_Col and one width slot are created per column. The column count is fixed
		/// from here on.
		/// </summary>
		public CTableWidth(int maxWidth,bool bFixedWidth,int nColCount,int border,int cellSpacing){
			//Démarrage du calcul de largeur
			m_FixedWidth=bFixedWidth;
			m_ColCount=nColCount;
			m_Boder=border;
			m_CellSpacing=cellSpacing;
			m_MaxWidth=maxWidth;

			m_Colspans=new ArrayList();

			m_cols=new CTableWidth_Col[nColCount];
			m_ColWidth=new double[nColCount];

			for(int i=0;i<nColCount;i++){
				m_cols[i]=new CTableWidth_Col();
				m_ColWidth[i]=0;
			}
		}

		/// <summary>
		/// col must be below the column count, and col+colspan must not exceed it, or the width
		/// passes index past the arrays. Hints of 0 mean "not given".
		/// </summary>
		public void addCell(int col,int colspan,int percentage,int fixedWidth,int minWidth,int maxWidth
			,string sUnit,string sUnitValue //Pour tenir compte des unitées en px, cm, rem, em ou autre
			){
			//Ajoute le rendu d'une cellule du tableau
				
			if(colspan>1){
				// Colspans are matched on both start column and span length. Two spans starting at
				// the same column with different lengths are kept as separate entries.
				bool bIsFound=false;
				int i=0;

				if(colspan>1){
					for(i=0;i<m_Colspans.Count && !bIsFound;i++){
						object obj=(object)m_Colspans[i];
						CTableWidth_ColSpan c=(CTableWidth_ColSpan)obj;
						if(c.m_col==col && c.m_span==colspan){
							//La position de la colspan est déjà enregistrée, on ajoute donc si pas déjà calculé
							bIsFound=true;
							// Percentage takes priority over a fixed width. The fixed width is
							// only raised when this cell did not raise the percentage. Every hint
							// keeps the largest value seen across the cells.
							if(percentage>c.m_percentage){
								c.m_percentage=percentage;
							}else if(fixedWidth>c.fixedWidth){
								c.fixedWidth=fixedWidth;
							}
							if(minWidth>c.minWidth){
								c.minWidth=minWidth;
							}
							if(maxWidth>c.maxWidth){
								c.maxWidth=maxWidth;
							}
						}
					}
				}

				if(!bIsFound){
					CTableWidth_ColSpan arrcol=new CTableWidth_ColSpan(col,colspan,percentage,fixedWidth,minWidth,maxWidth);
					m_Colspans.Add(arrcol);
				}
			}else{
				//Pas de colspan, on ajoute la case dans les cols

				if(percentage>m_cols[col].percentage){
					// A percent width carries no unit, so any unit from an earlier fixed width is
					// cleared.
					m_cols[col].percentage=percentage;
					//Remettre les unités à vide
					m_cols[col].Unit="";
					m_cols[col].Unit_Amount="";
					
				}else if(fixedWidth>m_cols[col].fixedWidth){
					m_cols[col].fixedWidth=fixedWidth;
					
					//Gérer les Unités de valeur ici
					m_cols[col].Unit=sUnit;
					m_cols[col].Unit_Amount=sUnitValue;
					//fin Gérer les Unités de valeur ici
				}
				if(minWidth>m_cols[col].minWidth){
					m_cols[col].minWidth=minWidth;
				}
				if(maxWidth>m_cols[col].maxWidth){
					
					m_cols[col].maxWidth=maxWidth;
					
				}
				
			}
		}
		

		public void calcColWidth(){
			//Calcul des WidthCol du tableau
			try{
				// A table with a fixed width is laid out directly against m_MaxWidth. The
				// automatic pass is skipped.
				if(m_FixedWidth){
					calcColWidth((double)m_MaxWidth);
				}else{
					calcColWidth_Initial();
					calcColWidth_col();
					calcColWidth_colspan();

					// getWidth sums the rounded columns. A result equal to the limit also triggers
					// the fixed-width pass.
					if(getWidth()>=m_MaxWidth){
						//Si le calcul des largeurs en auto dépasse la limite imposée MaxWidth
						//on recalcule les largeurs en indiquant la largeur fixe en paramètre
						calcColWidth((double)m_MaxWidth);
					}
				}
			}catch(Exception e){
				string s="";
				s=e.Message;
				s=s+"";
			}
		}

		public void calcColWidth(double fixedWidth){
			//Calcul en une tentative en fixant les largeurs et le nombre de colonnes.
			//Ce type de calcul se fait quand la largeur de la table a une largeur max indiquée.
			try{
				// The initial step resets every column width to 0 before the fixed-width passes.
				// The passes start from scratch and do not reuse the automatic result.
				calcColWidth_Initial();
				calcColWidth_col(fixedWidth);
				calcColWidth_colspan(fixedWidth);
			}catch{
			}
		}

		/// <summary>
		/// Resets the computed widths. The flags are only ever set to true here, never cleared.
		/// </summary>
		void calcColWidth_Initial(){
			//Calcul des colonnes avec percentages

			for(int i=0;i<m_ColCount;i++){
				m_ColWidth[i]=0;
				if(m_cols[i].percentage>0){
					m_bColWidthSet=true;
				}
			}

			if(m_Colspans.Count>0){
				m_bColspanSet=true;
			}
		}


		/// <summary>
		/// Automatic layout. Percent columns take their share of the computed table width. Fixed
		/// columns take the larger of fixed and min. Columns with neither take their maxWidth.
		/// </summary>
		void calcColWidth_col(){

			//Variables de calcul:
			double width=0;
			double sum_fix=0;
			double sum_perc=0;
			double sum_default=0;

			//Calcul de sum_fix et sum_perc:
			for(int i=0;i<m_ColCount;i++){
				
				if(m_cols[i].percentage>0){
					sum_perc=sum_perc+perc2fact(m_cols[i].percentage);
				}else if(m_cols[i].fixedWidth>0){
					if(m_cols[i].fixedWidth>m_cols[i].minWidth){
						sum_fix=sum_fix+m_cols[i].fixedWidth;
					}else{
						sum_fix=sum_fix+m_cols[i].minWidth;
					}
				}else{
					// A column without percent or fixed width counts at its maxWidth.
					sum_fix=sum_fix+m_cols[i].maxWidth;
				}
				
				//Somme de la largeur par défaut
				sum_default=sum_default+m_cols[i].maxWidth;				
			}

			//Calcul de la largeur de la table:
			width=width_By_sumFix_sumPerc(sum_fix,sum_perc,sum_default,m_MaxWidth);

			//Affectation des largeurs en fonction du calcul de width:
			
			for(int i=0;i<m_ColCount;i++){
				if(m_cols[i].percentage>0){
					m_ColWidth[i]=width*perc2fact(m_cols[i].percentage);
				}else if(m_cols[i].fixedWidth>0){
					if(m_cols[i].fixedWidth>m_cols[i].minWidth){
						m_ColWidth[i]=m_cols[i].fixedWidth;
					}else{
						m_ColWidth[i]=m_cols[i].minWidth;
					}
				}else{
					m_ColWidth[i]=m_cols[i].maxWidth;
				}
			}
			
			// Widening to maxWidth applies only when some column has a percentage.
			if(m_bColWidthSet){
				//Check Witdth only for col in css, not for calculation by browser (automatic width)
				maxWidthFit();
			}
			
		}

		/// <summary>
		/// Lays the columns out inside a given table width. Each column is placed between its
		/// minimum and its preferred width by one corrector per kind: percent, fixed and auto.
		/// </summary>
		void calcColWidth_col(double fixedWidth){
			//Calcul tentative de la largeur des Col.
			//calcul de la largeur de la table: Width

			double width=0;
			width=fixedWidth;
			double sum_fix=0;		//Somme des fix et max
			double sum_perc=0;		//Somme des percentages
			double sum_default=0;		//Somme des largeurs des colonnes en pourcentage
			double sum_fix_min=0;		//Somme des minimums des colonnes en pourcentage
			double sum_perc_fix=0;		//Somme des largeurs fixes
			double sum_default_min=0;	//Somme des largeurs par défaut vaut minimum

			double sum_fix_max=0;		//Facteur de correction des colonnes en pourcentage
			double sum_perc_min=0;		//Facteur de correction des colonnes fixes
			double sum_default_max=0;	//Somme des largeurs par défaut - valeur max
			double sum_default_min_scrollbar=0;		//Somme des minimums des colonnes fixes
			
			bool bWidthSet=false;

			//Calcul de sum_fix et sum_perc:
			for(int n=0;n<m_ColCount;n++){
				double min=0;	//Largeur minimale
				double max=0;	//Largeur maximale
				
				if(m_cols[n].percentage>0){
					min=m_cols[n].minWidth;
					// A percent column's preferred width comes from fixedWidth. For example, 25%
					// of 800 is 200.
					max=fixedWidth*perc2fact(m_cols[n].percentage);
					if(max > min){
						sum_perc=sum_perc+max;
						sum_fix=sum_fix+max;
						sum_default=sum_default+max;
						sum_fix_min=sum_fix_min+min;
					}else{
						sum_fix=sum_fix+min;
						sum_perc=sum_perc+min;
						sum_default=sum_default+min;
						sum_fix_min=sum_fix_min+min;
					}

				}else if(m_cols[n].fixedWidth>0){
					min=m_cols[n].minWidth;
					max=m_cols[n].fixedWidth;

					if(max > min){
						sum_fix=sum_fix+max;
						sum_perc=sum_perc+max;
						sum_perc_fix=sum_perc_fix+max;						
						sum_default_min_scrollbar=sum_default_min_scrollbar+min;
					}else{
						sum_fix=sum_fix+min;
						sum_perc=sum_perc+min;
						sum_default_min_scrollbar=sum_default_min_scrollbar+min;
						sum_perc_fix=sum_perc_fix+min;
					}
				}
				else{
					min=m_cols[n].minWidth;
					max=m_cols[n].maxWidth;
					sum_perc=sum_perc+max;
					sum_fix=sum_fix+min;
					sum_default_max=sum_default_max+max;
					sum_default_min=sum_default_min+min;
				}
			}
			//Facteur de correction le plus important
			double minimum_corrector=1;
			// The factors start at 0, which means each column at its minimum, when there is room
			// between min and max. They start at 1 when there is none. The branches below
			// overwrite them when the table width allows more.
			if(sum_default_max>sum_default_min) minimum_corrector=0;
			else minimum_corrector=1;

			if(sum_perc_fix>sum_default_min_scrollbar) sum_perc_min=0;
			else sum_perc_min=1;
			
			if(sum_default>sum_fix_min) sum_fix_max=0;
			else sum_fix_max=1;

			//Calcul de la largeur de la table:
			if(sum_perc>fixedWidth){
				if(sum_fix<fixedWidth){
					// The fraction of the min-to-max range that fits. Here sum_fix holds minimums
					// and sum_perc holds maximums. For fixedWidth 600, minimums 400 and maximums
					// 800, this gives 0.5, so each auto column gets min + 0.5*(max-min).
					minimum_corrector=(fixedWidth-sum_fix)/(sum_perc-sum_fix);
					sum_fix_max=1;
					sum_perc_min=1;
				}else if( (sum_default+sum_default_min_scrollbar+sum_default_min)<fixedWidth){
					sum_fix_max=1;
					sum_perc_min=(fixedWidth-(sum_default+sum_default_min_scrollbar+sum_default_min))/(sum_perc_fix-sum_default_min_scrollbar);
				}else if( (sum_fix_min+sum_default_min_scrollbar+sum_default_min)<fixedWidth){
					if(sum_default>sum_fix_min){
						sum_fix_max=(fixedWidth-(sum_fix_min+sum_default_min_scrollbar+sum_default_min))/(sum_default-sum_fix_min);
					}else{
						sum_fix_max=(fixedWidth-(sum_default_min_scrollbar+sum_default_min))/sum_fix_min;
					}
				}
			}else{
				// The hints fit inside fixedWidth. Columns are then scaled directly from their max
				// or fixed value rather than interpolated from their minimum.
				bWidthSet=true;
				if(sum_default_max>0){
					sum_fix_max=1;
					sum_perc_min=1;
					// Auto columns share what is left after the percent and fixed columns. For
					// example, 600 - (200+100) over auto maximums of 150 gives 2, which doubles
					// each auto max.
					minimum_corrector=(fixedWidth-(sum_default+sum_perc_fix))/sum_default_max;
				}else if(sum_perc_fix>0){
					sum_fix_max=1;
					sum_perc_min=(fixedWidth-sum_default)/sum_perc_fix;
				}else if(sum_default>0){
					if(sum_default>sum_fix_min){
						sum_fix_max=(fixedWidth-sum_fix_min)/(sum_default-sum_fix_min);
					}else{
						sum_fix_max=fixedWidth/sum_fix_min;
					}
				}
			}

			for(int i=0;i<m_ColCount;i++){
				double min=0;
				double max=0;
				
				if(m_cols[i].percentage>0){
					min=m_cols[i].minWidth;
					max=fixedWidth * perc2fact(m_cols[i].percentage);
					
					if(max>min){
						m_ColWidth[i]=min+(sum_fix_max*(max-min));
					}else if(sum_fix_max>1){
						m_ColWidth[i]=sum_fix_max*min;
						m_ColWidth[i]=min;
					}else{
						m_ColWidth[i]=min;
					}
				}
				else if(m_cols[i].fixedWidth>0){
					min=m_cols[i].minWidth;
					max=m_cols[i].fixedWidth;

					if(bWidthSet){
						//Pas de largeur indiquée en css, definie automatiquement puisque la largeur de la fenêtre maximum a été atteinte par défaut
						//Du redimenssionnement automatique
						m_ColWidth[i]=sum_perc_min * max;						
					}else{
						if(max>min){
							m_ColWidth[i]=m_cols[i].minWidth+sum_perc_min*(max-min);					
						}else if(sum_perc_min>1){
							m_ColWidth[i]=sum_perc_min * min;
						}else{
							m_ColWidth[i]=min;
						}
					}
				}
				else{
					min=m_cols[i].minWidth;
					max=m_cols[i].maxWidth;
				
					if(bWidthSet){
						//Pas de largeur indiquée en css, definie automatiquement puisque la largeur de la fenêtre maximum a été atteinte par défaut
						//Du redimenssionnement automatique
						m_ColWidth[i]=minimum_corrector * max;
					}else{
						if(max>min){
							m_ColWidth[i]=m_cols[i].minWidth+minimum_corrector*(max-min);
						}else if(minimum_corrector>1){
							m_ColWidth[i]=minimum_corrector * min;
						}else{
							m_ColWidth[i]=min;
						}
					}
				}
			}
		}

		/// <summary>
		/// Automatic pass with colspans. It runs only if at least one colspan was recorded. The
		/// first loop decides which colspans are enabled. The next loops size the free columns. The
		/// last loop rescales the columns under each enabled colspan.
		/// </summary>
		void calcColWidth_colspan(){
			//Effectue le calcul des largeurs avec prise en compte des colspans en priorité
			//Le width du tableau ne doit pas dépasser la limite du tableau sauf dans le cas des written
			if(m_bColspanSet){
				double width=0;
				double sum_fix=0;
				double sum_perc=0;
				double sum_default=0;

				// Marks columns covered by an enabled colspan (1 means covered). Only unmarked
				// columns add their own hints to the sums below.
				int[]colIsFilledWithColspan=new int[m_ColCount];
				for(int i=0;i<m_ColCount;i++){
					colIsFilledWithColspan[i]=0;
				}

				double CalcWidth=0; //Largeur calculée en colspan
				for(int i=0;i<m_Colspans.Count;i++){
					CTableWidth_ColSpan c=null;
					c=getColspanDef(i);
					if(c!=null){
						// Spacing between the spanned cells, which is not part of the columns'
						// widths.
						int borderWidth=(c.m_span-1)*m_CellSpacing;

						if(c.m_percentage>0){
							m_bColspanWidthSet=true;
							
							bool bAncestor=false;
							
							// Width here is the current sum of all column widths from
							// calcColWidth_col, not m_MaxWidth. The colspan's share is measured
							// against that total, minus the spacing between its cells, and then
							// compared with what its columns already add up to.
							if((perc2fact(c.m_percentage)*Width-borderWidth) != getColspanWidth(c.m_col,c.m_span)){
								for(int j=0;j<c.m_span;j++){
									if(m_cols[c.m_col+j].percentage>0){
										bAncestor=true;
									}
								}
								
								// A percent colspan narrower than columns that already carry
								// percentages is disabled. The columns keep their widths.
								if(bAncestor && (perc2fact(c.m_percentage)*Width-borderWidth)<getColspanWidth(c.m_col,c.m_span)){
									//Positions avec percentage déjà définies ne doivent pas dépasser la largeur de table calculée avec conservation des largeurs déjà initialisées.
									c.m_enabled=false; //Désactivation de la colspan en double
								}else{
									c.m_enabled=true;
									sum_perc=sum_perc+perc2fact(c.m_percentage); 
								
									for(int j=0;j<c.m_span;j++){
										colIsFilledWithColspan[c.m_col+j]=1;
									}
								}
							}//sinon ne rien faire, la colonne a déjà été calculée avec celle-ci
							else{
								c.m_enabled=false;
							}
							
						}else if(c.fixedWidth>0){
							if(c.fixedWidth>c.minWidth){
								double s=getColspanWidth(c.m_col,c.m_span);//Largeur actuelle de la fusion de colonnes
								c.m_enabled=true;
								
								// A fixed colspan is applied only when it is at least as wide as
								// its columns already are.
								if(c.fixedWidth-borderWidth>=s){
								
									c.m_enabled=true;

									sum_fix=sum_fix+c.fixedWidth-borderWidth;

									for(int j=0;j<c.m_span;j++){
										colIsFilledWithColspan[c.m_col+j]=1;
									}
								}else{
									c.m_enabled=false; 
								}
							}else if(c.minWidth-borderWidth>=getColspanWidth(c.m_col,c.m_span)){
								c.m_enabled=true;
								
								sum_fix=sum_fix+c.minWidth-borderWidth;

								for(int j=0;j<c.m_span;j++){
									colIsFilledWithColspan[c.m_col+j]=1;
								}
							}else{
								c.m_enabled=false; 
							}
							
						}
						else if(c.maxWidth-borderWidth>=getColspanWidth(c.m_col,c.m_span)){
							c.m_enabled=true;

							sum_fix=sum_fix+c.maxWidth-borderWidth;

						for(int j=0;j<c.m_span;j++){
								colIsFilledWithColspan[c.m_col+j]=1;
							}
						}else{
							c.m_enabled=false; 
						}
					}
				}
				
				//Calcul de Fix et Perc:
				for(int i=0;i<m_ColCount;i++){
					if(colIsFilledWithColspan[i]==0){
						if(m_cols[i].percentage>0){
							sum_perc=sum_perc+perc2fact(m_cols[i].percentage);
						}else if(m_cols[i].fixedWidth>0){
							if(m_cols[i].fixedWidth>m_cols[i].minWidth){
								sum_fix=sum_fix+m_cols[i].fixedWidth;
							}else{
								sum_fix=sum_fix+m_cols[i].minWidth;
							}
						}else{
							sum_fix=sum_fix+m_ColWidth[i];
						}
						sum_default=sum_default+m_cols[i].maxWidth;
					}
				}
				
				//Calcul de la largeur de la table:
				width=width_By_sumFix_sumPerc(sum_fix,sum_perc+CalcWidth,sum_default,m_MaxWidth);
				
				//Affectation des largeurs en fonction du calcul de width:
				for(int i=0;i<m_ColCount;i++){
					if(colIsFilledWithColspan[i]==0){							
						if(m_cols[i].percentage>0){
							m_ColWidth[i]=width*perc2fact(m_cols[i].percentage);
						}else if(m_cols[i].fixedWidth>0){
							if(m_cols[i].fixedWidth>m_cols[i].minWidth){
								m_ColWidth[i]=m_cols[i].fixedWidth;
							}else{
								m_ColWidth[i]=m_cols[i].minWidth;
							}
						}
					}else{
						if(m_cols[i].percentage>0){
							//Type defini en %
							m_ColWidth[i]=width*perc2fact(m_cols[i].percentage);
						}else if(m_cols[i].fixedWidth>0){
							//Type defini comme fixe en largeur
							
							if(m_cols[i].fixedWidth>m_cols[i].minWidth){
								m_ColWidth[i]=m_cols[i].fixedWidth;
							}else{
								m_ColWidth[i]=m_cols[i].minWidth;
							}
						}
					}
				}	


				//Check: re-appliquer les colspans et adapté les autres colonnes
				for(int i=0;i<m_Colspans.Count;i++){
					CTableWidth_ColSpan c=null;
					c=getColspanDef(i);
					if(c!=null){
						if(c.m_enabled){
							//Valeur totale du colspan
							double totalColspanFinalWidth=0;
							//Valeur totale des colonnes faisant parties du colspan                 
							double totalColsWidth=0;
							//Valeur rapport entre largeurs doit être ajustés
							double rapport=0;
				
							double wVal=0;

							//Valeur pix en width du colspan si percentage:
							if(c.m_percentage>0){
								wVal=width*perc2fact(c.m_percentage);
								if(wVal<c.minWidth){
									//Si la largeur calculée est inférieure à la largeur minimale autorisée
									wVal=c.minWidth;
								}
							}else if(c.fixedWidth>0){
								if(c.fixedWidth>c.minWidth){
									wVal=c.fixedWidth;
								}else{
									wVal=c.minWidth;
								}
								//Valeur de la largeur fixe si width fixe défini
							}else{
								//Valeur de la largeur maximale si on est pas en mode de calcul big-table
								wVal=c.maxWidth;
							}

							for(int j=0;j<c.m_span;j++){

								if(m_cols[c.m_col+j].percentage>0){
									//Type : percentage
									totalColspanFinalWidth=totalColspanFinalWidth+m_ColWidth[c.m_col+j];
								}else{
									//Type : width fixed
									totalColsWidth=totalColsWidth+m_ColWidth[c.m_col+j];
								}
							}
							if(totalColsWidth>0){
								// Non-percent columns in the span are scaled so that, added to the
								// percent columns, they make exactly wVal. With wVal 300, percent
								// columns at 100 and others at 100, rapport is 2 and the others
								// become 200.
								rapport=(wVal-totalColspanFinalWidth)/totalColsWidth;
								// A ratio of exactly 0 would set those columns to zero width. tiny
								// keeps them just above zero.
								if(rapport==0){rapport=tiny;}
								for(int j=0;j<c.m_span;j++){
									if(m_cols[c.m_col+j].percentage==0){
										m_ColWidth[c.m_col+j]=rapport*m_ColWidth[c.m_col+j];
									}
								}
							}else if(totalColspanFinalWidth>0){
								// All spanned columns are percent columns, so they are scaled
								// together to reach wVal.
								rapport=wVal/totalColspanFinalWidth;
								for(int j=0;j<c.m_span;j++){

									m_ColWidth[c.m_col+j]=rapport*m_ColWidth[c.m_col+j];
								}
							}
						}
					}
				}


				if(m_bColWidthSet || m_bColspanWidthSet){
					//La largeur à un minimum indiqué en css. Il faut vérifier que ce miminimum est bien repsecté en terme de largeur
					//Largeur des colonnes ne respectant pas le minimum imposé
					maxWidthFit();
				}
			}
		}

		/// <summary>
		/// Fixed-width pass with colspans. Same stages as the automatic version, but interpolated
		/// between minimums and maximums inside fixedWidth.
		/// </summary>
		void calcColWidth_colspan(double fixedWidth){
			//Effectue le calcul des largeurs avec prise en compte des colspans en priorité
			//Le width du tableau ne doit pas dépasser la limite du tableau sauf dans le cas des written
			if(m_bColspanSet){
				double width=0;
				width=fixedWidth;
				double sum_fix=0;
				double sum_perc=0;

				int[]IscolFilledWithColspan=new int[m_ColCount];
				for(int i=0;i<m_ColCount;i++){
					IscolFilledWithColspan[i]=0;
				}

				//Pour calcWidthEnd: (affinage des largeurs de colonnes après le premier calcul)
				double sum_perc_max=0;
				double sum_fix_max=0;
				double sum_default_max=0;
				double sum_perc_min=0;

				double sum_fix_min=0;//Somme des fixes par minimum
				double sum_default_min=0;//Somme des defaults par minimum

				for(int i=0;i<m_Colspans.Count;i++){
					CTableWidth_ColSpan c=null;
					c=getColspanDef(i);
					if(c!=null){
						int border=(c.m_span-1)*m_CellSpacing;
						if(c.m_percentage>0){
							m_bColspanWidthSet=true;
							
							bool bAncestor=false;
							double arg=(perc2fact(c.m_percentage)*fixedWidth)-border;

							if(arg<c.minWidth){
								arg=(double)c.minWidth;
							}

							// The comparison is exact on doubles. The colspan is skipped only when
							// its columns already total this value exactly.
							if(arg!=getColspanWidth(c.m_col,c.m_span)){
								c.m_enabled=true;
								
								for(int j=0;j<c.m_span;j++){
									if(m_cols[c.m_col+j].percentage>0){
										bAncestor=true;
									}
								}
								
								// A narrower percent colspan over columns that already carry
								// percentages is dropped. This keeps the widths the columns
								// already have.
								if(bAncestor && arg<getColspanWidth(c.m_col,c.m_span)){
									//Positions avec percentage déjà définies ne doivent pas dépasser la largeur de table calculée avec conservation des largeurs déjà initialisées.
									c.m_enabled=false;
								}else{
									c.m_enabled=true;
									sum_fix=sum_fix+arg;
									sum_perc=sum_perc+arg; 
									
									sum_perc_max=sum_perc_max+arg;
									sum_perc_min=sum_perc_min+c.minWidth;
									
									for(int j=0;j<c.m_span;j++){
										IscolFilledWithColspan[c.m_col+j]=1;
									}
								}
							}else{
								c.m_enabled=false;
							}
							
						}else if(c.fixedWidth>0){
							if(c.fixedWidth>c.minWidth){
								double s=getColspanWidth(c.m_col,c.m_span);//Largeur actuelle de la fusion de colonnes
								
								if(c.fixedWidth-border>=s){
									c.m_enabled=true;

									sum_fix=sum_fix+c.fixedWidth-border;
									sum_perc=sum_perc+c.fixedWidth-border;
									
									sum_fix_max=sum_fix_max+c.fixedWidth-border;
									sum_fix_min=sum_fix_min+c.minWidth-border;
									
									for(int j=0;j<c.m_span;j++){
										IscolFilledWithColspan[c.m_col+j]=1;
									}
								}else{
									c.m_enabled=false;
								}
							}else{
								double s=getColspanWidth(c.m_col,c.m_span);//Largeur actuelle de la fusion de colonnes

								if(c.minWidth-border>=s){
									c.m_enabled=true;
									
									sum_fix=sum_fix+c.minWidth-border;
									sum_perc=sum_perc+c.minWidth-border;
									
									sum_fix_max=sum_fix_max+c.minWidth-border;
									sum_fix_min=sum_fix_min+c.minWidth-border;
									
									for(int j=0;j<c.m_span;j++){
										IscolFilledWithColspan[c.m_col+j]=1;
									}
								}else{
									c.m_enabled=false;
								}
							}
							
						}
						else if(c.maxWidth-border>=getColspanWidth(c.m_col,c.m_span)){
							c.m_enabled=true;

							// For an auto colspan, sum_fix collects minimums and sum_perc collects
							// maximums, as for the auto columns below. The correctors then pick a
							// point between the two.
							sum_fix=sum_fix+c.minWidth-border;
							sum_perc=sum_perc+c.maxWidth-border;

							sum_default_max=sum_default_max+c.maxWidth-border;
							sum_default_min=sum_default_min+c.minWidth-border;
							
							for(int j=0;j<c.m_span;j++){
								IscolFilledWithColspan[c.m_col+j]=1;
							}
						}else{
							c.m_enabled=false;
						}
					}
				}

				//Calcul de Fix et Perc:
				for(int i=0;i<m_ColCount;i++){
					if(IscolFilledWithColspan[i]==0){
						
						if(m_cols[i].percentage>0){
							// A percent column never counts for less than its minWidth.
							sum_perc=sum_perc+Math.Max(width*perc2fact(m_cols[i].percentage),(double)m_cols[i].minWidth);	//Max doit prendre en compte la largeur minimum
							sum_fix=sum_fix+Math.Max(width*perc2fact(m_cols[i].percentage),(double)m_cols[i].minWidth);
							
							sum_perc_min=sum_perc_min+m_cols[i].minWidth;
							sum_perc_max=sum_perc_max+Math.Max(width*perc2fact(m_cols[i].percentage),(double)m_cols[i].minWidth);
							
						}else if(m_cols[i].fixedWidth>0){
							if(m_cols[i].fixedWidth>m_cols[i].minWidth){
								sum_perc=sum_perc+m_cols[i].fixedWidth;
								sum_fix=sum_fix+m_cols[i].fixedWidth;
								
								sum_fix_max=sum_fix_max+m_cols[i].fixedWidth;
								sum_fix_min=sum_fix_min+m_cols[i].minWidth;
							}else{
								sum_perc=sum_perc+m_cols[i].minWidth;
								sum_fix=sum_fix+m_cols[i].minWidth;
								
								sum_fix_max=sum_fix_max+m_cols[i].minWidth;
								sum_fix_min=sum_fix_min+m_cols[i].minWidth;
							}
							
						}else{
							sum_perc=sum_perc+m_cols[i].maxWidth;
							sum_fix=sum_fix+m_cols[i].minWidth;
							
							sum_default_max=sum_default_max+m_cols[i].maxWidth;
							sum_default_min=sum_default_min+m_cols[i].minWidth;
						}
					}
				}
				
				//FixedWidth
				width=fixedWidth;
					
				double minimum_corrector=1;
				double sum_fix_max_corrector=1;
				double sum_perc_min_corrector=1;
					
				//Facteur de correction le plus important

				if(sum_default_max>sum_default_min){
					minimum_corrector=0;
				}else{
					minimum_corrector=1;
				}
				
				if(sum_fix_max>sum_fix_min){
					sum_perc_min_corrector=0;
				}else{
					sum_perc_min_corrector=1;
				}
				
				if(sum_perc_max>sum_perc_min){
					sum_fix_max_corrector=0;
				}else{
					sum_fix_max_corrector=1;
				}
				
				//Calcul de la largeur de la table:
				
				if(sum_perc>width){
					
					if(sum_fix<width){
						minimum_corrector=(width-sum_fix)/(sum_perc-sum_fix);
						sum_fix_max_corrector=1;
						sum_perc_min_corrector=1;
					}else if( (sum_perc_max+sum_fix_min+sum_default_min) <width){
						sum_fix_max_corrector=1;
						sum_perc_min_corrector=(width-(sum_perc_max+sum_default_min+sum_fix_min))/(sum_fix_max-sum_fix_min);
					}else if( (sum_perc_min+sum_fix_min+sum_default_min)<width){
						if(sum_perc_max>sum_perc_min){
							sum_fix_max_corrector=(width-(sum_perc_min+sum_default_min+sum_fix_min) )/(sum_perc_max-sum_perc_min);
						}else{
							sum_fix_max_corrector=(width-(sum_default_min+sum_fix_min))/sum_perc_min;
						}
					}
					
				}else if(sum_default_max>0){
					sum_fix_max_corrector=1;
					sum_perc_min_corrector=1;
					if(sum_default_max>sum_default_min){
						minimum_corrector=(width-(sum_perc_max+sum_fix_max+sum_default_min))/(sum_default_max-sum_default_min);
					}else{
						minimum_corrector=(width-(sum_perc_max+sum_fix_max))/sum_default_min;
					}
				}else if(sum_fix_max>0){
					sum_fix_max_corrector=1;
					if(sum_fix_max>sum_fix_min){
						sum_perc_min_corrector=(width-(sum_perc_max+sum_fix_min))/(sum_fix_max-sum_fix_min);
					}else{
						sum_perc_min_corrector=(width-sum_perc_max)/sum_fix_min;
					}
				}else if(sum_perc_max>0){
					if(sum_perc_max>sum_perc_min){
						sum_fix_max_corrector=(width-sum_perc_min)/(sum_perc_max-sum_perc_min);
					}else{
						sum_fix_max_corrector=width/sum_perc_min;
					}
				}
				
				for(int i=0;i<m_ColCount;i++){
					// Columns under an enabled colspan are set later, in the colspan loop.
					if(IscolFilledWithColspan[i]==0){
						double min=0;
						double max=0;
							
						if(m_cols[i].percentage>0){
								min=m_cols[i].minWidth;
								max=System.Math.Max(width*perc2fact(m_cols[i].percentage),(double)m_cols[i].minWidth);
								
								if(max>min){
									m_ColWidth[i]=min+sum_fix_max_corrector*(max-min);
								}else if(sum_fix_max_corrector>1){
									m_ColWidth[i]=sum_fix_max_corrector * min;
								}else{
									m_ColWidth[i]=min;
								}
						}else if(m_cols[i].fixedWidth>0){
								min=m_cols[i].minWidth;
								max=m_cols[i].fixedWidth;
								
								if(max>min){
									m_ColWidth[i]=min+sum_perc_min_corrector*(max-min);
								}else if(sum_perc_min_corrector>1){
									m_ColWidth[i]=sum_perc_min_corrector * min;
								}else{
									m_ColWidth[i]=min;
								}
						}else{
							//Calcul de la moyenne des largeurs disponibles
							min=m_cols[i].minWidth;
							max=m_cols[i].maxWidth;

							if(max>min){
								m_ColWidth[i]=min+minimum_corrector*(max-min);
							}else if(minimum_corrector>1){
								m_ColWidth[i]=minimum_corrector*min;
							}else{
								m_ColWidth[i]=min;
							}
						}
					}
				}


				//Colspan
				for(int i=0;i<m_Colspans.Count;i++){
					CTableWidth_ColSpan c=null;
					c=getColspanDef(i);
					if(c!=null){
						double wVal=0;
						double wMax=0;
						double wMin=0;
						double wFinal=0;

						double totalColWidth=0;
						double totalColspanFinalWidth=0;

						// A disabled colspan leaves its columns as set above.
						if(c.m_enabled){
							//Valeur pix en width du colspan si percentage:
							if(c.m_percentage>0){
								//Valeur max
								wMax=System.Math.Max(fixedWidth*perc2fact(c.m_percentage),(double)c.minWidth);
								wMin=c.minWidth;

								if(wMax>wMin){
									wFinal=wMin+sum_fix_max_corrector*(wMax-wMin);
								}else if(sum_fix_max_corrector>1){
									wFinal=sum_fix_max_corrector*wMin;
								}else{
									wFinal=wMin;
								}

							}else if(c.fixedWidth>0){
								wMax=c.fixedWidth;
								wMin=c.minWidth;

								if(wMax>wMin){
									wFinal=wMin+sum_perc_min_corrector*(wMax-wMin);
								}else if(sum_perc_min_corrector>1){
									wFinal=sum_perc_min_corrector*wMin;
								}else{
									wFinal=wMin;
								}
							}else{
								//Valeur de la largeur maximale si on est pas en mode de calcul big-table
								wMax=c.maxWidth;
								wMin=c.minWidth;

								if(wMax>wMin){
									wFinal=wMin+minimum_corrector*(wMax-wMin);
								}else if(minimum_corrector>1){
									wFinal=minimum_corrector*wMin;
								}else{
									wFinal=wMin;
								}

							}
							
							double box=0;
							double boxPerc=0;
							double boxFix=0;

							for(int j=0;j<c.m_span;j++){
								int index=c.m_col+j;
												   
								if(m_cols[index].percentage>0){
									totalColWidth=totalColWidth + System.Math.Max(width*perc2fact(m_cols[index].percentage),(double)m_cols[index].minWidth);
									
									totalColspanFinalWidth=totalColspanFinalWidth + System.Math.Max(width*perc2fact(m_cols[index].percentage),(double)m_cols[index].minWidth);
									
									box=box+System.Math.Max(width*perc2fact(m_cols[index].percentage),(double)m_cols[index].minWidth);
								}else if(m_cols[index].fixedWidth>0){
									if(m_cols[index].fixedWidth>m_cols[index].minWidth){
										totalColWidth=totalColWidth+m_cols[index].fixedWidth;
										
										totalColspanFinalWidth=totalColspanFinalWidth+m_cols[index].fixedWidth;
										
										boxFix=boxFix+m_cols[index].fixedWidth;
									}else{
										totalColWidth=totalColWidth+m_cols[index].minWidth;
										
										totalColspanFinalWidth=totalColspanFinalWidth+m_cols[index].minWidth;
										
										boxFix=boxFix+m_cols[index].minWidth;
									}
								}else{
									totalColWidth=totalColWidth+m_cols[index].minWidth;
									totalColspanFinalWidth=totalColspanFinalWidth+m_cols[index].maxWidth;
									
									boxPerc=boxPerc+m_cols[index].maxWidth;
								}
							}

							if(totalColspanFinalWidth>=wFinal && totalColspanFinalWidth>totalColWidth){
								// The fraction between min and max that the auto columns in the
								// span need so the span totals wFinal. Percent and fixed columns
								// keep their own widths.
								wVal=(wFinal-totalColWidth)/(totalColspanFinalWidth-totalColWidth);

								for(int j=0;j<c.m_span;j++){
									int index=c.m_col+j;
									
									if(m_cols[index].percentage>0){
										m_ColWidth[index]=System.Math.Max(width*perc2fact(m_cols[index].percentage),(double)m_cols[index].minWidth);
									}else if(m_cols[index].fixedWidth>0){
										if(m_cols[index].fixedWidth>m_cols[index].minWidth){
											m_ColWidth[index]=m_cols[index].fixedWidth;
										}else{
											m_ColWidth[index]=m_cols[index].minWidth;
										}
									}else{
										m_ColWidth[index]=m_cols[index].minWidth + wVal*(m_cols[index].maxWidth-m_cols[index].minWidth);
									}
								}
							}else if(boxPerc>0){
								// The span has auto columns, so every spanned column is set in
								// proportion to its maxWidth so that the span totals wFinal.
								wVal=wFinal/boxPerc;
								
								for(int j=0;j<c.m_span;j++){
									int index=c.m_col+j;
									m_ColWidth[index]=wVal*m_cols[index].maxWidth;
								}
								
							}else{
								// The fallback scales every spanned column by one ratio so the
								// span totals wFinal.
								wVal=wFinal/(boxPerc+box+boxFix);
								
								for(int j=0;j<c.m_span;j++){
									int index=c.m_col+j;
									if(m_cols[index].percentage>0){
										m_ColWidth[index]=wVal*System.Math.Max(width*perc2fact(m_cols[index].percentage),(double)m_cols[index].minWidth);
									}else if(m_cols[index].fixedWidth>0){
										if(m_cols[index].fixedWidth>m_cols[index].minWidth){
											m_ColWidth[index]=wVal*m_cols[index].fixedWidth;
										}else{
											m_ColWidth[index]=wVal*m_cols[index].minWidth;
										}
									}else{
										m_ColWidth[index]=wVal*m_cols[index].maxWidth;
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the table width implied by the column hints, never above m_MaxWidth. sum_perc is
		/// a fraction (0.4 means 40%). When the percentages reach 100% or more, the table takes
		/// max_width. Otherwise the fixed part fills what the percentages leave, so sum_fix 300
		/// with sum_perc 0.4 gives 300/0.6 = 500. With no fixed part, or a zero result, the total
		/// of the columns' max widths is used instead.
		/// </summary>
		double width_By_sumFix_sumPerc(double sum_fix,double sum_perc,double sum_default,double max_width){
			double Width=0;
			try{
				if(sum_perc>=1){
					Width=max_width;
				}else if(sum_fix==0){
					Width=sum_default;
				}else{
					Width=sum_fix/(1-sum_perc);
				}
				if(Width==0){
					Width=sum_default;
				}
			}catch{
				Width=sum_default;
			}
			
			if(Width>m_MaxWidth){
				Width=m_MaxWidth;
			}
			
			return Width;
		}

		/// <summary>
		/// Widens the whole table so no column, and then no colspan, stays below its maxWidth. The
		/// largest needed ratio is applied to every column, so proportions are kept. For example, a
		/// column at 50 with maxWidth 100 gives a factor of 2, and every column is doubled.
		/// </summary>
		void maxWidthFit(){
			//Ajuste la taille des colonnes si elles ont une
			//largeur inférieure à la largeur maxWidth indiquée

			double maxFactor=1;
			
			for(int i=0;i<m_ColCount;i++){
				if(m_ColWidth[i]<m_cols[i].maxWidth){
					double w=(double)m_ColWidth[i];
					double wFixed=m_cols[i].maxWidth;
					double fact=wFixed/w;
					if(fact>maxFactor){
						maxFactor=fact;
					}
				}
			}
			
			if(maxFactor>1){
				for(int i=0;i<m_ColCount;i++){
					m_ColWidth[i]=m_ColWidth[i]*maxFactor;
				}
			}
			
			maxFactor=1;
			
			for(int i=0;i<m_Colspans.Count;i++){
				CTableWidth_ColSpan c=null;
				c=getColspanDef(i);
				if(c!=null){
					// Only the spanned cells' content counts. The spacing between them is removed:
					// a span of 3 with spacing 2 leaves 4 px out.
					int spacing=m_CellSpacing*(c.m_span-1);
					
					if(c.maxWidth-spacing>getColspanWidth(c.m_col,c.m_span)){
						double w=(double)getColspanWidth(c.m_col,c.m_span);
						double wFixed=(double)c.maxWidth-(double)spacing;
						
						double fact=wFixed/w;
						if(fact>maxFactor){
							maxFactor=fact;
						}
					}
				}
			}

			if(maxFactor>1){
				for(int i=0;i<m_ColCount;i++){
					m_ColWidth[i]=m_ColWidth[i]*maxFactor;
				}
			}
		}

		/// <summary>
		/// Sum of the nSpan columns starting at nCol. Spacing is not included.
		/// </summary>
		double getColspanWidth(int nCol,int nSpan){
			double w=0;
			for(int i=0;i<nSpan;i++){
				w=w+m_ColWidth[nCol+i];
			}
			return w;
		}


		/// <summary>
		/// Returns null for an index out of range or an entry of another type. Callers skip null.
		/// </summary>
		CTableWidth_ColSpan getColspanDef(int index){
			try{
				return (CTableWidth_ColSpan)m_Colspans[index];
			}catch{
				return null;
			}
		}

		/// <summary>
		/// 25 gives 0.25.
		/// </summary>
		double perc2fact(int percentage){
			//Conversion d'un percentage en facteur
			double p=percentage;
			double ratio=p/100;
			return ratio;
		}

		/// <summary>
		/// Unrounded sum of the column widths. It can differ from getWidth, which rounds each
		/// column first.
		/// </summary>
		public double Width{ //largeur totale des colonnes
			get{
				double r=0;
				for(int i=0;i<m_ColCount;i++){
					r=r+m_ColWidth[i];
				}
				return r;
			}
		}

		public int getColWidth(int nCol){
			int w=0;
			// Math.Round uses banker's rounding by default, so 2.5 gives 2 and 3.5 gives 4.
			w=(int)Math.Round(m_ColWidth[nCol]);
			return w;
		}

		public int getColMaxWidth(int nCol){
			int w=0;
			w=m_cols[nCol].maxWidth;
			return w;
		}

		public int getColMinWidth(int nCol){
			int w=0;
			w=m_cols[nCol].minWidth;
			return w;
		}

		/// <summary>
		/// Total of the rounded column widths. Cell spacing and border are not added.
		/// </summary>
		public int getWidth(){
			int w=0;
			for(int i=0;i<m_ColCount;i++){
				w=w+getColWidth(i);
			}

			return w;
		}
	}

	public class CTableWidth_Col{

		public string Unit{
			get{
				// Always returned trimmed and in lower case.
				return m_Unit.Trim().ToLower();
			}
			set{
				m_Unit=value;
			}
		}

		public string Unit_Amount{
			get{
				// A comma decimal separator is turned into a dot, so "1,5" becomes "1.5".
				return this.m_Unit_Value.Trim().Replace(",",".");
			}
			set{
				m_Unit_Value=value;
			}
		}

		public int percentage=0;
		public int fixedWidth=0;
		public int minWidth=0;
		public int maxWidth=0;

		string m_Unit="";
		string m_Unit_Value="";

		public CTableWidth_Col(){
		}
	}

	/// <summary>
	/// One spanned cell's hints. m_enabled is set by each colspan pass and decides whether the
	/// later loops resize its columns.
	/// </summary>
	public class CTableWidth_ColSpan{
		public int minWidth;
		public int maxWidth;
		public int m_col=0;
		public int m_span=0;
		public int m_percentage=0;
		public int fixedWidth=0;
		public bool m_enabled=true;

		public CTableWidth_ColSpan(int col,int span,int perc,int fixedWidth,int minWidth,int maxWidth){
			m_col=col;
			m_span=span;
			m_percentage=perc;
			this.fixedWidth=fixedWidth;
			this.minWidth=minWidth;
			this.maxWidth=maxWidth;
		}
	}

}
