/*
 * Keeps one detail list per request record across postbacks. The record number and a detail
 * DataTable with an acmNo column live in ViewState. AddData creates the table and enables the
 * control, and EditData reuses a table that is already there. CancelData and ClearVSOutlayDT
 * remove the table and disable the control.
 */
using System.Data;
using System.Web.UI.WebControls;

namespace TM.Controller
{
    // 動支經費明細：該動支(SetDefAcmNo)的明細存於 ViewState VSOutlayDT
    public class CtrlOutlay : WebControl
    {
        public int SetDefAcmNo
        {
            // An unset key reads as 0, so a control that was never assigned a record reports acmNo
            // 0.
            get { return (int)(ViewState["SetDefAcmNo"] ?? 0); }
            set { ViewState["SetDefAcmNo"] = value; }
        }

        public void AddData()
        {
            DataTable _dt = new DataTable("VSOutlayDT");
            _dt.Columns.Add("acmNo", typeof(int));
            ViewState["VSOutlayDT"] = _dt;
            BtnAddStatus();
        }

        public void EditData()
        {
            if (ViewState["VSOutlayDT"] == null) AddData();
            else BtnAddStatus();
        }

        public void CancelData()
        {
            ClearVSOutlayDT(0);
        }

        public void BtnAddStatus()
        {
            Enabled = true;
        }

        public void ClearVSOutlayDT(int parAcmNo)
        {
            ViewState.Remove("VSOutlayDT");
            Enabled = false;
        }
    }
}
