/*
 * The search applet behind the valuation setup popup control. PerformSearch rewrites the search
 * criteria so the three code fields are qualified under ValuationSetup. Unless the effective-only
 * check box is found and cleared, it also adds date conditions so only setups in force today
 * match. Everything is then passed to the base search.
 */
using System;
using Welririx.Core;
using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core.Data;
using Welririx.Search;

namespace Welririx.CDR.Project
{
	/// <summary>
	/// Summary description for ProjValuationSetupPopupApplet.
	/// </summary>
	public class ProjValuationSetupPopupApplet : Welririx.Search.SearchApplet
	{

		public ProjValuationSetupPopupApplet()
		{
			DefaultTitle = "Building and Project Valuation Setup Popup";
		}


		//=================================================================================
		#region InitView() 
		public override Result InitView()
		{		
			// With no arguments the popup opens modally; the overload lets the caller choose modal
			// or not.
			return (base.InitView(true, PagePath + "/ProjValuationSetupPopup.ascx"));
		}
		public Result InitView(bool modal)
		{		
			return (base.InitView(modal, true, PagePath + "/ProjValuationSetupPopup.ascx"));
		}
		#endregion InitView()


        #region Search   
        protected override Result PerformSearch(Welririx.Core.Data.DBOperativeCollection wheres, bool substitute)
        {
            Result result = Result.Success;

            // A null list is replaced with an empty one, so the date conditions below can still be
            // added.
            if (wheres == null)
            {
                wheres = new DBOperativeCollection();
            }
            else if(wheres.Count > 0 && wheres[0].Value != null && wheres[0].Value.ToString().Length == 0)
            {	// remove the first one if it is empty
                // Only index 0 is checked: criteria with values "" and "A1" become just "A1".
                wheres.RemoveAt(0);
            }
            if (wheres.Count > 0)
            {
                for (int iCount = 0; iCount < wheres.Count; iCount++)
                {
                    // Criteria with an empty value later in the list stay in place but are not
                    // renamed.
                    if (wheres[iCount].Value.ToString().Length > 0)
                    {
                        // Each unqualified code name is renamed under ValuationSetup, so
                        // "ConstructionType.Code" becomes "ValuationSetup.ConstructionType.Code".
                        IDOperativeByCommonID objCIDO = wheres[iCount] as IDOperativeByCommonID;

                        if (objCIDO.QualifiedCommonID.CompareTo("ValuationUseGroup.Code") == 0)
                        {   
                             objCIDO.QualifiedCommonID = "ValuationSetup.UseGroup.Code";
                        }
                        if (objCIDO.QualifiedCommonID.CompareTo("ConstructionType.Code") == 0)
                        {   
                            objCIDO.QualifiedCommonID = "ValuationSetup.ConstructionType.Code";
                        }
                        if (objCIDO.QualifiedCommonID.CompareTo("ValuationModifier.Code") == 0)
                        {   
                            objCIDO.QualifiedCommonID = "ValuationSetup.ValuationModifier.Code";
                        }                        
                    }
                }
            }

            //If data was entered then perform an AND search
            if (wheres != null)
            {
                string ebCkEffectiveOnly = GetDecoratedName("ckEffectiveOnly");

                // A missing check box or a checked one applies the date filter; only a cleared box
                // skips it.
                if (ebCkEffectiveOnly == null || (bool)GetControlValue(ebCkEffectiveOnly) == true)
                {
                    string strComp = "CDR";
                    string strObject = "ValuationSetup";
                    DBOperativeCollection joins = new DBOperativeCollection();
                    joins.Add(new IDOperativeByCommonID(strComp, strObject + ".EffectiveDate", ComparisonOperator.IsNull, "null"));
                    joins.Add(new IDOperativeByCommonID(strComp, strObject + ".EffectiveDate", ComparisonOperator.LessThanEqual, ServerApplication.GetDateToday()));
                    // Adds (EffectiveDate is null OR EffectiveDate <= today) to the criteria,
                    // joined with AND.
                    wheres.Add(new IDOpNestCollection(joins, Concatinator.Or, Concatinator.And));

                    DBOperativeCollection expire = new DBOperativeCollection();
                    expire.Add(new IDOperativeByCommonID(strComp, strObject + ".ExpireDate", ComparisonOperator.IsNull, "null"));
                    expire.Add(new IDOperativeByCommonID(strComp, strObject + ".ExpireDate", ComparisonOperator.GreaterThan, ServerApplication.GetDateToday()));
                    // Adds (ExpireDate is null OR ExpireDate > today); the test is strict, so a
                    // setup whose ExpireDate is today is left out.
                    wheres.Add(new IDOpNestCollection(expire, Concatinator.Or, Concatinator.And));
                }

                // The list is never null here, so the base search always runs with the adjusted
                // criteria.
                result = base.PerformSearch(wheres, substitute);	          
            }

            return result;
        }
        #endregion Search
	}
}
