using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using TM.Controller;

namespace UI.Case.Web
{
    public partial class FrmCaseApply
    {
        protected TextBox TBAcmWordNum;
        protected TextBox TBAcmTopWordNum;
        protected TextBox TBAcmMarkDate;
        protected DropDownList DDLWorkDep;
        protected TextBox TBEmpName;
        protected TextBox TBAcmMoney;
        protected TextBox TBAcmMemo;
        protected CheckBox CBAcmUnitPassFlag;
        protected CheckBox CBSecrearyFlag;
        protected CheckBox CBAccPassFlag;
        protected RadioButtonList CBCateGrpFlag;
        protected TextBox TBCateGrpFlag;
        protected CtrlOutlay objCtrl2;
        protected Button BtnAdd;
        protected Button BtnEdit;
        protected Button BtnSave;
        protected Button BtnCancel;
        protected Button BtnDelete;
        protected Button BtnSearch;
        protected HtmlInputHidden TBFindSql;
        protected HtmlInputHidden TBOrderTxt;
        protected TextBox TBSearchSql;
        protected DropDownList DDLSortDep;
        protected DropDownList DDLSortMonth;
        protected DropDownList DDLSortPassFlag;
        protected Label LBRecordCnt;
        protected DataGrid DataGrid1;
    }
}
