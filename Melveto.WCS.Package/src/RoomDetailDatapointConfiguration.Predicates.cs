/*
 * Supplies single-item true/false tests for the room detail form. Two of them check whether a
 * template's comma-separated room list contains an environment id, and the others compare a state
 * box with the row focused in the datapoint grid. The grid-based tests read the focus each time
 * they run, so their answer changes as the user moves between rows.
 */
using BIG.Database;
using BIG.Database.Classes;
using BIG.Database.WCS.DBClasses;
using DevExpress.Utils;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using Greatis.FormDesigner;
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Melveto.WCS.Package
{
    /// <summary>
    /// Represents the Environment Detail form.
    /// </summary>
    /// <seealso cref="DevExpress.XtraBars.Ribbon.RibbonForm" />
    public partial class RoomDetailDatapointConfiguration : RibbonForm
    {
        private bool IsTemplateAssociatedWithCurrentEnvironment(BIGCustomInterfaceDB template)
        {
            // The pattern only matches the id as a whole list entry: with "3,12,7", an id of 12
            // matches but 1 does not. A null room list makes IsMatch throw.
            return System.Text.RegularExpressions.Regex.IsMatch(template.AssociatedRooms, String.Format(@"(^|,){0}($|,)", _idEnv));
        }//IsTemplateAssociatedWithCurrentEnvironment

        private bool IsFocusedStateBox1(global::BIG.Database.WCS.DBClasses.WCSStateBox stateBox)
        {
            // Convert.ToInt32 turns a null cell value into 0, so a state box with ID 0 would then
            // match.
            return stateBox.ID == System.Convert.ToInt32(this.grdDatapointView.GetFocusedRowCellValue(this.grdDatapoint_Col_Guid));
        }//IsFocusedStateBox1

        private bool IsFocusedStateBox2(global::BIG.Database.WCS.DBClasses.WCSStateBox stateBox)
        {
            return stateBox.ID == System.Convert.ToInt32(this.grdDatapointView.GetFocusedRowCellValue(this.grdDatapoint_Col_Guid));
        }//IsFocusedStateBox2

        private bool IsFocusedStateBox3(global::BIG.Database.WCS.DBClasses.WCSStateBox stateBox)
        {
            return stateBox.ID == System.Convert.ToInt32(this.grdDatapointView.GetFocusedRowCellValue(this.grdDatapoint_Col_Guid));
        }//IsFocusedStateBox3

        private bool HasFocusedCommandAddress(global::BIG.Database.WCS.DBClasses.WCSStateBox stateBox)
        {
            // This is an ordinal, case-sensitive match, and a null cell value throws on ToString.
            return stateBox.Command == this.grdDatapointView.GetFocusedRowCellValue(this.grdDatapoint_Col_CommandAddress).ToString();
        }//HasFocusedCommandAddress

        private bool IsTemplateAssociatedWithInterfaceEnvironment(BIGCustomInterfaceDB template)
        {
            // Same whole-entry test, keyed on the interface's environment instead of _idEnv.
            return System.Text.RegularExpressions.Regex.IsMatch(template.AssociatedRooms, String.Format(@"(^|,){0}($|,)", _thisCustomInterface.IdEnvironment));
        }//IsTemplateAssociatedWithInterfaceEnvironment

        /// <summary>
        /// Same test as the other IsFocusedStateBox methods.
        /// </summary>
        private bool IsFocusedStateBox4(global::BIG.Database.WCS.DBClasses.WCSStateBox stateBox)
        {
            return stateBox.ID == System.Convert.ToInt32(this.grdDatapointView.GetFocusedRowCellValue(this.grdDatapoint_Col_Guid));
        }//IsFocusedStateBox4
    }//RoomDetailDatapointConfiguration
}//Melveto.WCS.Package
