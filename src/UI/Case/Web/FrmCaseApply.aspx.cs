/*
 * One page that lists and maintains actMain requests for the current Minguo year. A DataGrid lists
 * rows filtered by department, month, pass flag and query-string mode, and a form shows, adds,
 * edits or deletes one row. Page_Load rereads session, query-string and appSettings values on
 * every request. The button handlers switch ViewState["strWorkStatus"] and the Save/Add button
 * states, and also drive the detail controls on add, edit, cancel and failed save. BindGrid1Data
 * only sets the grid source and raises BindFlag; Page_PreRender then binds once and refills the
 * form from the selected row, so handlers must leave the wanted page and selection before
 * PreRender.
 */
using System;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using ToolsFun;
using DB.BaseSql.DAT;
using DB.ActComFun.DAT;
using DB.ActFun.DAT;
using DB.BasicData.DAT;
using TM.Controller;
using InformationSecurityDefense;
using DB.Base.BIZ;

namespace UI.Case.Web
{
    public partial class FrmCaseApply : System.Web.UI.Page
    {
      #region "宣告"

      // 登入者(Session)
      private string strDefUserNo, strDefUserName, strDefDepNo, strDefTeamNo, strDefKidNum;
      // 今日之民國年與月
      private int intDefYear, intDefMonth;
      // 網址參數
      private string strModFlag, strAcmWordNum;
      /// <summary>
      /// 9 limits the list to the user's own rows, 2 limits it to the user's team, and any other
      /// value, including a missing parameter read as 0, adds no owner filter.
      /// </summary>
      private int intHisListFlag;
      // appSettings
      private string strDefBgtKind, strCateGrpFlag, strLoadSortDepFlag, strShowNotUnitPass, strSortPassStage, strDefUltraPaySelFlag;
      /// <summary>
      /// Word number of the row just saved. While it is non-empty, LoadGrid1Data ORs that row into
      /// the list. Page fields start fresh on every request, so this lasts only for the postback
      /// that saved.
      /// </summary>
      private string strLoadAddMe = "", strAtkCodeForTmpPay;
      /// <summary>
      /// Key of a row just inserted; a non-zero intAddAcmNo makes Page_PreRender move the grid to
      /// that row before binding.
      /// </summary>
      private int intAddAcmYear, intAddAcmNo;
      /// <summary>
      /// Raised by BindGrid1Data and false by default on every request. A postback that does not
      /// requery leaves the grid as restored from ViewState and the form untouched by PreRender.
      /// </summary>
      private bool BindFlag;
      // 本頁未放置之其他動支元件
      private dynamic objCtrl1, objCtrl3, objCtrl7;
      /// <summary>
      /// Typed as object, so properties are set and methods called through NewLateBinding by name;
      /// a member missing on the object fails only when that call runs.
      /// </summary>
      private object objCtrl4, objCtrl5;

      #endregion
      #region "副函數"

      // ========================================= >>
      private void TxtClear(bool parReSetFlag = false)
      {
          // Optional fields are looked up with FindControl and skipped when the page has no
          // control with that ID; fields the page declares are cleared directly.
          var _with187 = (TextBox)FindControl("TBWordSubNum");
          if (_with187 != null) _with187.Text = "";
          TBAcmWordNum.Text = "";
          TBAcmWordNum.ToolTip = "";
          TBAcmTopWordNum.Text = "";
          TBAcmTopWordNum.ToolTip = "";
          var _with188 = (TextBox)FindControl("TBAcmPayName");
          if (_with188 != null) _with188.Text = "";
          TBAcmMoney.Text = "";
          var _with189 = (DropDownList)FindControl("DDLStaffName");
          if (_with189 != null) _with189.Items.Clear();
          // true (from BtnAdd_Click) pre-fills today's date and the signed-in user's name for a
          // new entry; false (from ShowGrid1Data with no selection) blanks them.
          if (parReSetFlag)
          {
              // Today is formatted as yyyy/MM/dd and then converted, so a year of 2020 shows as
              // 109.
              TBAcmMarkDate.Text = BaseBiz.WDateToCDate(Strings.Format(DateTime.Today.Date, "yyyy/MM/dd"));
              TBEmpName.Text = strDefUserName;
          }
          else
          {
              TBAcmMarkDate.Text = "";
              TBEmpName.Text = "";
          }
          TBAcmMemo.Text = "";
          // Resets the department to the first item, not to no selection, whenever the list has
          // items.
          if (DDLWorkDep.Items.Count > 0) DDLWorkDep.SelectedIndex = 0;
          CBAccPassFlag.Checked = false;
          CBAccPassFlag.ToolTip = "";
          CBSecrearyFlag.Checked = false;
          CBSecrearyFlag.ToolTip = "";
          var _with191 = (CheckBox)FindControl("CBAllowanceFlag");
          if (_with191 != null) _with191.Checked = false;
          var _with192 = (CheckBox)FindControl("CBDocFlag");
          if (_with192 != null) _with192.Checked = false;
          var _with193 = (CheckBox)FindControl("CBSeparateFlag");
          if (_with193 != null) _with193.Checked = false;
          var _with194 = (CheckBox)FindControl("CBAddVisa");
          if (_with194 != null) _with194.Checked = false;
          var _with195 = (TextBox)FindControl("TBAcmSubMemo");
          if (_with195 != null) _with195.Text = "";
          var _with196 = (CheckBox)FindControl("CBEPayment");
          if (_with196 != null) _with196.Checked = false;
          var _with197 = (CheckBox)FindControl("CBAutoBid");
          if (_with197 != null) _with197.Checked = false;
          var _with198 = (CheckBox)FindControl("CBAutoTempPay");
          if (_with198 != null) _with198.Checked = false;
          var _with199 = (CheckBox)FindControl("CBSelfProdFlag");
          if (_with199 != null) _with199.Checked = false;
          var _with200 = (DropDownList)FindControl("DDLAcmProdDepCode");
          // SelectedIndex -1 clears these selections instead of picking the first item.
          if (_with200 != null) _with200.SelectedIndex = -1;
          var _with201 = (DropDownList)FindControl("DDLAcmVisaKind");
          if (_with201 != null) _with201.SelectedIndex = -1;
          var _with202 = (DropDownList)FindControl("DDLAcmProdMethod");
          if (_with202 != null) _with202.SelectedIndex = -1;
          var _with203 = (TextBox)FindControl("TBAcpPayHour");
          if (_with203 != null) _with203.Text = "";
          var _with204 = (TextBox)FindControl("TBAcpReturnDate");
          if (_with204 != null) _with204.Text = "";
          var _with205 = (TextBox)FindControl("TBAcpPrePayDate");
          if (_with205 != null) _with205.Text = "";
          var _with206 = (DropDownList)FindControl("DDLRequireDep");
          if (_with206 != null) _with206.SelectedIndex = -1;
          var _with207 = (TextBox)FindControl("TBRequireUserName");
          if (_with207 != null) _with207.Text = "";
          var _with208 = (TextBox)FindControl("TBAcmRequireDate");
          if (_with208 != null) _with208.Text = "";
          var _with209 = (TextBox)FindControl("TBAcmPassDate");
          if (_with209 != null) _with209.Text = "";
          var _with210 = (TextBox)FindControl("TBAcmPassMemo");
          if (_with210 != null) _with210.Text = "";
      }

      // ========================================= >>
      private void BtnAddStatus()
      {
          // Entry state: only Save and Cancel can be used until a successful save or a cancel
          // calls BtnSaveStatus.
          BtnSave.Enabled = BtnCancel.Enabled = true;
          BtnAdd.Enabled = BtnEdit.Enabled = BtnDelete.Enabled = BtnSearch.Enabled = false;
      }

      /// <summary>
      /// Browse state, the inverse of BtnAddStatus; set on first load, after a successful save and
      /// on cancel.
      /// </summary>
      private void BtnSaveStatus()
      {
          BtnSave.Enabled = BtnCancel.Enabled = false;
          BtnAdd.Enabled = BtnEdit.Enabled = BtnDelete.Enabled = BtnSearch.Enabled = true;
      }

      // 申請單位下拉(保留原選取)
      private void LoadDDLData()
      {
          // The posted value is read before DataBind replaces the items and then looked up again,
          // so a postback keeps the chosen department. A value that no longer exists leaves the
          // selection at -1.
          string _depNo = DDLWorkDep.SelectedValue;
          DDLWorkDep.DataSource = BasicDataFun.GetDepDT();
          DDLWorkDep.DataBind();
          ListItemCollection _items = DDLWorkDep.Items;
          DDLWorkDep.SelectedIndex = WebDDListFun.FindIdx(ref _items, _depNo, false);
      }

      /// <summary>
      /// Matches basUser by name as an N'' literal with quotes doubled and returns the first row's
      /// tel, or "" when no user matches.
      /// </summary>
      private string GetWorkUserTel(string parUserName)
      {
          DataTable _dt = MsDbFun.GetDataTable("Select tel From basUser Where userName=N'" + Strings.Replace(parUserName, "'", "''") + "'");
          return _dt.Rows.Count > 0 ? Conversions.ToString(_dt.Rows[0]["tel"]) : "";
      }

      private string CheckAllInputData()
      {
          int _mm1 = 0, _mm2 = 0;
          string _dateCont = null;
          decimal _money;
          // An empty _dateCont is the only sign GetAccountDate gives of a bad date; for example,
          // "113/2/30" fails to parse and yields "".
          BaseBiz.GetAccountDate(TBAcmMarkDate.Text, intDefYear, intDefMonth, ref _mm1, ref _mm2, ref _dateCont);
          if (Operators.CompareString(_dateCont, "", false) == 0)
              return "申請日期格式錯誤，請輸入民國年 yyy/MM/dd。";
          // Accepts invariant-culture numbers such as "1500.5", "-3" or "1e3". "1,500" fails
          // because NumberStyles.Float does not allow thousands separators.
          if (!decimal.TryParse(TBAcmMoney.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out _money))
              return "金額須為數字。";
          // A memo of only spaces counts as empty. The checks run in order and stop at the first
          // failure.
          if (Operators.CompareString(Strings.Trim(TBAcmMemo.Text), "", false) == 0)
              return "事由不可空白。";
          return "OK";
      }

      // 表單各欄對應之 actMain 欄位與值
      private string[][] GetFormFields()
      {
          int _mm1 = 0, _mm2 = 0;
          string _dateCont = null;
          // The month is recomputed from the mark date here, so the saved acmMonth always follows
          // acmMarkDate. Validation has already rejected dates that GetAccountDate cannot parse.
          BaseBiz.GetAccountDate(TBAcmMarkDate.Text, intDefYear, intDefMonth, ref _mm1, ref _mm2, ref _dateCont);
          // Pairs of column name and value. UpdateAddData puts them after its key columns and
          // UpdateEditData writes all of them as the Set list, so a column added here is saved by
          // both inserts and updates.
          return new[] {
              new[] { "acmTopWordNum", TBAcmTopWordNum.Text }, new[] { "acmMarkDate", _dateCont }, new[] { "acmMonth", _mm1.ToString() },
              new[] { "acmWorkUnitNo", DDLWorkDep.SelectedValue }, new[] { "acmWorkUserNo", TBEmpName.Text }, new[] { "acmMemo", TBAcmMemo.Text },
              new[] { "acmMoney", TBAcmMoney.Text }, new[] { "acmPassFlag", CBAccPassFlag.Checked ? "1" : "0" },
              new[] { "acmSecrearyFlag", CBSecrearyFlag.Checked ? "1" : "0" }, new[] { "acmUnitPassFlag", CBAcmUnitPassFlag.Checked ? "1" : "0" },
              new[] { "acmCateGrpFlag", TBCateGrpFlag.Text } };
      }

      /// <summary>
      /// Turns text into a quoted SQL literal with single quotes doubled; for example, it's becomes
      /// 'it''s'.
      /// </summary>
      private static string SqlValue(string parValue)
      {
          return "'" + Strings.Replace(parValue, "'", "''") + "'";
      }

      // 執行存檔 SQL，失敗時顯示訊息並傳回 N
      private string SaveData(string parSql)
      {
          try
          {
              // Any database exception becomes an alert plus "N", so callers branch on the
              // returned string instead of catching.
              MsDbFun.ExecSql(parSql);
              return "Y";
          }
          catch (Exception ex)
          {
              ToolsFun.WebMsgFun.Show("存檔失敗：" + ex.Message);
              return "N";
          }
      }

      private string UpdateAddData()
      {
          // The word number is the year in three digits followed by acmNo in four: year 113 and
          // acmNo 42 give "1130042". acmNo is the number BtnAdd_Click reserved in the ToolTip.
          TBAcmWordNum.Text = Strings.Format(intDefYear, "000") + Strings.Format(Conversions.ToInteger(TBAcmWordNum.ToolTip), "0000");
          // Key and owner columns come from the session and appSettings, then GetFormFields adds
          // the editable columns. Both lists are joined in the same order, so each name lines up
          // with its value.
          string[][] _fields = new[] {
              new[] { "acmYear", intDefYear.ToString() }, new[] { "acmNo", TBAcmWordNum.ToolTip }, new[] { "acmWordNum", TBAcmWordNum.Text },
              new[] { "acmKidNum", strDefKidNum }, new[] { "acmBgtKind", strDefBgtKind }, new[] { "acmBgtUnitNo", strDefDepNo },
              new[] { "acmEmpNo", strDefUserNo }, new[] { "acmTeaCode", strDefTeamNo } }.Concat(GetFormFields()).ToArray();
          return SaveData("Insert Into actMain (" + string.Join(", ", _fields.Select(_f => _f[0])) + ") Values (" + string.Join(", ", _fields.Select(_f => SqlValue(_f[1]))) + ")");
      }

      private string UpdateEditData()
      {
          // The row is keyed by the current year and the acmNo that ShowGrid1Data put in the
          // ToolTip. Key and owner columns are not rewritten on edit.
          return SaveData("Update actMain Set " + string.Join(", ", GetFormFields().Select(_f => _f[0] + "=" + SqlValue(_f[1]))) + " Where acmYear=" + intDefYear + " And acmNo=" + Conversions.ToInteger(TBAcmWordNum.ToolTip));
      }

      private void UpdateDeleteData()
      {
          // Any index outside 0 to Items.Count-1 means no row on the current page is selected, so
          // nothing is deleted.
          if (DataGrid1.SelectedIndex < 0 | DataGrid1.SelectedIndex > DataGrid1.Items.Count - 1)
          {
              ToolsFun.WebMsgFun.Show("請點選一筆資料。");
              return;
          }
          // DataKeys holds the key of each row on the current page, indexed like SelectedIndex;
          // the row is deleted by the current year and that key.
          MsDbFun.ExecSql("Delete From actMain Where acmYear=" + intDefYear + " And acmNo=" + Conversions.ToInteger(DataGrid1.DataKeys[DataGrid1.SelectedIndex]));
          // With the selection cleared, the following requery makes ShowGrid1Data blank the form.
          DataGrid1.SelectedIndex = -1;
      }

      #endregion
      #region "事件"

      /// <summary>
      /// Page and button events are attached here, so each handler runs once per matching event
      /// through these subscriptions.
      /// </summary>
      protected override void OnInit(EventArgs e)
      {
          base.OnInit(e);
          Load += Page_Load;
          PreRender += Page_PreRender;
          BtnAdd.Click += BtnAdd_Click;
          BtnEdit.Click += BtnEdit_Click;
          BtnCancel.Click += BtnCancel_Click;
          BtnSave.Click += BtnSave_Click;
          BtnDelete.Click += BtnDelete_Click;
          BtnSearch.Click += BtnSearch_Click;
          CBCateGrpFlag.SelectedIndexChanged += CBCateGrpFlag_SelectedIndexChanged;
          DataGrid1.ItemCreated += DataGrid1_ItemCreated;
      }

      private void Page_Load(object sender, EventArgs e)
      {
          // Session and configuration values are reread on every request because page fields do
          // not survive postbacks.
          strDefUserNo = Conversions.ToString(Session["UserNo"]);
          strDefUserName = Conversions.ToString(Session["UserName"]);
          strDefDepNo = Conversions.ToString(Session["DepNo"]);
          strDefTeamNo = Conversions.ToString(Session["TeamNo"]);
          strDefKidNum = Conversions.ToString(Session["KidNum"]);
          // Minguo year, for example 2020 - 1911 = 109. intDefYear scopes every list, insert,
          // update and delete on this page.
          intDefYear = DateTime.Today.Year - 1911;
          intDefMonth = DateTime.Today.Month;
          // A missing ModFlag becomes "1", which falls into the default branches of BtnAdd_Click
          // and LoadGrid1Data.
          strModFlag = Request.QueryString["ModFlag"] ?? "1";
          intHisListFlag = Conversions.ToInteger(Request.QueryString["HisListFlag"]);
          // A non-empty AcmWordNum pins the list to that single word number; LoadGrid1Data treats
          // null as empty.
          strAcmWordNum = Request.QueryString["AcmWordNum"];
          var _appSettings = ConfigurationManager.AppSettings;
          strDefBgtKind = _appSettings["BgtKind"];
          strCateGrpFlag = _appSettings["CateGrpFlag"];
          strLoadSortDepFlag = _appSettings["LoadSortDepFlag"];
          strShowNotUnitPass = _appSettings["ShowNotUnitPass"];
          strSortPassStage = _appSettings["SortPassStage"];
          strDefUltraPaySelFlag = _appSettings["UltraPaySelFlag"];
          // First request only: fill months 1 to 12, bind both department lists, query the grid
          // and enter browse state.
          if (!IsPostBack)
          {
              for (int i = 1; i <= 12; i++)
                  DDLSortMonth.Items.Add(i.ToString());
              LoadDDLData();
              // DDLWorkDep.DataSource still holds the table LoadDDLData just bound, so DDLSortDep
              // gets the same departments without a second query.
              DDLSortDep.DataSource = DDLWorkDep.DataSource;
              DDLSortDep.DataBind();
              BindGrid1Data();
              BtnSaveStatus();
          }
      }

      // 清單有重新查詢時才 DataBind，並顯示選取之資料
      private void Page_PreRender(object sender, EventArgs e)
      {
          if (BindFlag)
          {
              // After an insert, the new row is found in the freshly queried source and its page
              // and row are selected before binding, so the grid opens on it and the form shows
              // it.
              if (intAddAcmNo != 0)
                  MoveToGrid1Row("acmYear=" + intAddAcmYear + " And acmNo=" + intAddAcmNo);
              DataGrid1.DataBind();
              ShowGrid1Data();
          }
      }

      // On Click start
      private void BtnAdd_Click(object sender, EventArgs e)
      {
          // The status is kept in ViewState so the Save postback can tell an insert from an
          // update.
          ViewState["strWorkStatus"] = "add";
          TxtClear(true);
          // Saves the current grid selection so DataGrid1_SelectedIndexChanged can restore it if
          // the user clicks the grid while adding.
          GetCurrentIndex();
          DisableGrid1LinkBtn();
          if (strDefUltraPaySelFlag == "1")
              BtnAddStatus();
          else
          {
              BtnAddStatus();
          }

          SqlConnection _conn = null;
          SqlTransaction _trans = null;
          // Reserves the next number for this year, the current highest acmNo plus 1, in the
          // ToolTip until UpdateAddData saves it. A highest value of 41 gives 42, and an empty
          // year gives 1. The number is read when Add is pressed, not when Save is.
          TBAcmWordNum.ToolTip = Conversions.ToString(MsDbFun.GetDbTableYearInc("actMain", "acmYear", intDefYear, "acmNo", 1, false, ref _conn, ref _trans));

          // The mode presets the pass boxes for the new row: 2 checks all three, 3 checks the
          // secretary flag and clears the accounting flag, 5 checks only the unit flag, and any
          // other mode clears all three.
          if (string.Compare(strModFlag, "2") == 0)
          {
              CBAccPassFlag.Checked = true;
              CBSecrearyFlag.Checked = true;
              CBAcmUnitPassFlag.Checked = true;
              CBAccPassFlag.AutoPostBack = false;
          }
          else if (string.Compare(strModFlag, "3") == 0)
          {
              CBAccPassFlag.Checked = false;
              CBSecrearyFlag.Checked = true;
              CBSecrearyFlag.AutoPostBack = false;
          }
          else if (string.Compare(strModFlag, "5") == 0)
          {
              CBAccPassFlag.Checked = false;
              CBSecrearyFlag.Checked = false;
              //表示此鍵可以打勾
              CBAcmUnitPassFlag.Checked = true;
          }
          else
          {
              CBAccPassFlag.Checked = false;
              CBSecrearyFlag.Checked = false;
              CBAcmUnitPassFlag.Checked = false;
          }
          // Rebinds the departments while keeping the current choice, which TxtClear has just
          // reset to the first item.
          LoadDDLData();
          TextBox txtcatep = (TextBox)FindControl("TBCateGrpFlag");
          // New rows start with the CateGrpFlag value from appSettings.
          if (txtcatep != null) txtcatep.Text = strCateGrpFlag;
          TextBox txtTel = (TextBox)FindControl("TBTel");
          if (txtTel != null)
          {
              DropDownList ddlStaffName = (DropDownList)FindControl("DDLStaffName");
              // A missing staff list gives null, which XSSHtmlEncode turns into "" before the
              // phone lookup.
              txtTel.Text = GetWorkUserTel(Defense_XSS.XSSHtmlEncode(ddlStaffName?.SelectedValue, 99));
              if (ddlStaffName != null) ddlStaffName.Items.Clear();
          }
          // Each detail control receives the reserved acmNo before AddData, plus the year and pay
          // numbers where it takes them, so its new detail data is keyed to that number.
          if (objCtrl1 != null)
          {
              objCtrl1.SetDefAcmNo = Conversions.ToInteger(TBAcmWordNum.ToolTip);
              objCtrl1.SetDefPayYear = intDefYear;
              objCtrl1.SetDefPayNo = 1;
              objCtrl1.AddData();
          }
          if (objCtrl2 != null)
          {
              objCtrl2.SetDefAcmNo = Conversions.ToInteger(TBAcmWordNum.ToolTip);
              objCtrl2.AddData();
          }
          if (objCtrl3 != null)
          {
              objCtrl3.SetDefAcmNo = Conversions.ToInteger(TBAcmWordNum.ToolTip);
              objCtrl3.AddData();
          }
          if (objCtrl4 != null)
          {
              // Conversion.Val reads the ToolTip text as a number before the late-bound
              // assignment; "42" gives 42.
              NewLateBinding.LateSet(objCtrl4, null, "intCtrlAcmYear", new object[] { intDefYear }, null, null);
              NewLateBinding.LateSet(objCtrl4, null, "intCtrlAcmNo", new object[] { Conversion.Val(TBAcmWordNum.ToolTip) }, null, null);
              NewLateBinding.LateSet(objCtrl4, null, "intCtrlAcmNo1", new object[] { 0 }, null, null);
              NewLateBinding.LateCall(objCtrl4, null, "AddData", new object[0], null, null, null, true);
          }
          if (objCtrl5 != null)
          {
              // objCtrl5 also receives the current work status, which is "add" at this point.
              NewLateBinding.LateSet(objCtrl5, null, "strCtrlWorkStatus", new object[] { ViewState["strWorkStatus"] }, null, null);
              NewLateBinding.LateSet(objCtrl5, null, "intCtrlAcmYear", new object[] { intDefYear }, null, null);
              NewLateBinding.LateSet(objCtrl5, null, "intCtrlAcmNo", new object[] { Conversion.Val(TBAcmWordNum.ToolTip) }, null, null);
              NewLateBinding.LateSet(objCtrl5, null, "intCtrlAcmNo1", new object[] { 0 }, null, null);
              NewLateBinding.LateSet(objCtrl5, null, "intCtrlAcmNo2", new object[] { 0 }, null, null);
              NewLateBinding.LateCall(objCtrl5, null, "AddData", new object[0], null, null, null, true);
          }
          if (objCtrl7 != null)
          {
              objCtrl7.intCtrlAcmYear = intDefYear;
              objCtrl7.intCtrlAcmNo = Conversions.ToInteger(TBAcmWordNum.ToolTip);
              objCtrl7.intCtrlAcmNo1 = 0;
              objCtrl7.strCtrlAtkCode = strAtkCodeForTmpPay;
              objCtrl7.intCtrlAcpPayYear = intDefYear;
              objCtrl7.intCtrlAcpPayNo = 1;
              objCtrl7.intCtrlAcpPayNo1 = 0;
              objCtrl7.AddData();
          }

      }

      // On Click end


      // On Click start
      private void BtnEdit_Click(object sender, EventArgs e)
      {
          DisableGrid1LinkBtn();
          // Edit needs a selected row on the current page; without one only an alert is shown and
          // the page stays in browse state.
          if (this.DataGrid1.Items.Count > 0)
          {
              if (this.DataGrid1.SelectedIndex < 0 | this.DataGrid1.SelectedIndex > this.DataGrid1.Items.Count - 1)
              {
                  ToolsFun.WebMsgFun.Show("請點選一筆資料。");
              }
              else
              {
                  // Nothing is reloaded: the form already shows the selected row, and its ToolTip
                  // still holds the acmNo that UpdateEditData updates.
                  ViewState["strWorkStatus"] = "edit";
                  BtnAddStatus();
                  LoadDDLData();
                  if (objCtrl1 != null)
                      objCtrl1.EditData();
                  if (objCtrl2 != null)
                      objCtrl2.EditData();
                  if (objCtrl3 != null)
                      objCtrl3.EditData();
                  if (objCtrl4 != null)
                      NewLateBinding.LateCall(objCtrl4, null, "EditData", new object[0], null, null, null, true);
                  if (objCtrl5 != null)
                      NewLateBinding.LateCall(objCtrl5, null, "EditData", new object[0], null, null, null, true);
                  if (objCtrl7 != null)
                      objCtrl7.EditData();
              }

          }
          else
          {
              ToolsFun.WebMsgFun.Show("請點選一筆資料。");

          }

      }

      // On Click end


      // On Click start
      private void BtnCancel_Click(object sender, EventArgs e)
      {
          // The requery makes PreRender refill the form from the still-selected row, discarding
          // typed changes. The detail controls drop their pending data.
          ViewState["strWorkStatus"] = "cancel";
          DisableGrid1LinkBtn();
          BindGrid1Data();
          BtnSaveStatus();
          if (objCtrl1 != null)
              objCtrl1.CancelData();
          if (objCtrl2 != null)
              objCtrl2.CancelData();
          if (objCtrl3 != null)
              objCtrl3.CancelData();
          if (objCtrl4 != null)
              NewLateBinding.LateCall(objCtrl4, null, "CancelData", new object[0], null, null, null, true);
          if (objCtrl5 != null)
              NewLateBinding.LateCall(objCtrl5, null, "CancelData", new object[0], null, null, null, true);
          if (objCtrl7 != null)
              objCtrl7.CancelData();
      }

      // On Click end


      // On Click start
      private void BtnSave_Click(object sender, EventArgs e)
      {
          DisableGrid1LinkBtn();
          string errMsg = CheckAllInputData();
          int _mm1 = 0, _mm2 = 0;
          // Only input that passes CheckAllInputData reaches the database; otherwise its first
          // message is alerted and the entry state stays.
          if (Operators.CompareString(errMsg, "OK", false) == 0)
          {
              // The status set by BtnAdd_Click or BtnEdit_Click chooses update or insert. Any
              // other status skips both but still requeries and returns to browse state.
              if (Operators.ConditionalCompareObjectEqual(ViewState["strWorkStatus"], "edit", false))
              {
                  // A failed save re-enables the detail controls and returns early, so Save and
                  // Cancel stay active for another try.
                  if (Operators.CompareString(UpdateEditData(), "N", false) == 0)
                  {
                      if (objCtrl1 != null) objCtrl1.BtnAddStatus();
                      if (objCtrl2 != null) objCtrl2.BtnAddStatus();
                      if (objCtrl3 != null) objCtrl3.BtnAddStatus();
                      if (objCtrl4 != null) NewLateBinding.LateCall(objCtrl4, null, "BtnAddStatus", new object[0], null, null, null, true);
                      if (objCtrl5 != null) NewLateBinding.LateCall(objCtrl5, null, "BtnAddStatus", new object[0], null, null, null, true);
                      if (objCtrl7 != null) objCtrl7.BtnAddStatus();
                      return;
                  }

                  // The edited word number is kept so this requery ORs it in, and the row stays
                  // listed even if its new month or unit falls outside the current filters.
                  strLoadAddMe = TBAcmWordNum.Text;
                  //clean 20160815
                  objCtrl2.ClearVSOutlayDT(0);
              }
              else if (Operators.ConditionalCompareObjectEqual(ViewState["strWorkStatus"], "add", false))
              {
                  if (Operators.ConditionalCompareObjectEqual(UpdateAddData(), "N", false))
                  {
                      if (objCtrl1 != null) objCtrl1.BtnAddStatus();
                      if (objCtrl2 != null) objCtrl2.BtnAddStatus();
                      if (objCtrl3 != null) objCtrl3.BtnAddStatus();
                      if (objCtrl4 != null) NewLateBinding.LateCall(objCtrl4, null, "BtnAddStatus", new object[0], null, null, null, true);
                      if (objCtrl5 != null) NewLateBinding.LateCall(objCtrl5, null, "BtnAddStatus", new object[0], null, null, null, true);
                      if (objCtrl7 != null) objCtrl7.BtnAddStatus();
                      return;
                  }
                  // Records the new key so Page_PreRender can select that row. The grid's page and
                  // selection are reset first so that selection starts from a clean state.
                  intAddAcmYear = intDefYear;
                  intAddAcmNo = Conversions.ToInteger(TBAcmWordNum.ToolTip);
                  ClearGrid1Index();
                  strLoadAddMe = TBAcmWordNum.Text;
                  string _dateCont=null;
                  string _acmDay = TBAcmMarkDate.Text;
                  int _iyear = intDefYear;
                  int _imonth = intDefMonth;

                  // Recomputes the account month from the entered date; for example, "113/3/5"
                  // gives _mm1 = 3.
                  BaseBiz.GetAccountDate(_acmDay, _iyear, _imonth, ref _mm1, ref _mm2, ref _dateCont);

                  DDLSortMonth.SelectedIndex = _mm1;
                  //clean 20160815
                  objCtrl2.ClearVSOutlayDT(0);
              }
              // Both successful branches end here: browse state plus a requery that PreRender
              // binds.
              ViewState["strWorkStatus"] = "save";
              BindGrid1Data();
              BtnSaveStatus();
          }
          else
          {
              ToolsFun.WebMsgFun.Show(errMsg);
          }
      }

      // On Click end


      // On Click start
      private void BtnDelete_Click(object sender, EventArgs e)
      {
          if (this.DataGrid1.Items.Count > 0)
          {
              // UpdateDeleteData alerts and deletes nothing when no row is selected, but the grid
              // is requeried either way.
              ViewState["strWorkStatus"] = "Delete";
              UpdateDeleteData();
              // When the only row on a later page is deleted, the grid steps back one page so the
              // rebind does not land on an empty page. For example, page index 2 with one item
              // moves to page index 1.
              if (this.DataGrid1.CurrentPageIndex != 0 & this.DataGrid1.Items.Count == 1)
              {
                  DataGrid1.CurrentPageIndex -= 1;
              }

              BindGrid1Data();
              // An empty status lets later grid clicks show rows in the form again.
              ViewState["strWorkStatus"] = "";
          }
          else
          {
              ToolsFun.WebMsgFun.Show("無資料可刪除");
          }

      }

      // On Click end


      // On Click start
      private void BtnSearch_Click(object sender, EventArgs e)
      {
          // TBFindSql holds a condition fragment appended to the query. When one is present, the
          // department and month lists go back to their first item and the pass list to its last.
          if (Operators.CompareString(TBFindSql.Value, "", false) != 0)
          {
              DDLSortDep.SelectedIndex = 0;
              DDLSortMonth.SelectedIndex = 0;
              DDLSortPassFlag.SelectedIndex = this.DDLSortPassFlag.Items.Count - 1;
          }

          // The status is "search" only while the requery runs and is cleared before the handler
          // returns.
          ViewState["strWorkStatus"] = "search";
          ClearGrid1Index();
          BindGrid1Data();
          ViewState["strWorkStatus"] = "";
      }

      // On Click end

      // On SelectedIndexChanged start
      private void CBCateGrpFlag_SelectedIndexChanged(object sender, EventArgs e)
      {
          // Copies the chosen category group into TBCateGrpFlag, which GetFormFields saves as
          // acmCateGrpFlag.
          TBCateGrpFlag.Text = Defense_XSS.XSSHtmlEncode(CBCateGrpFlag.SelectedValue, 99);
      }

      // On SelectedIndexChanged end

      // <summary>
      // 排序年月申請部門
      // </summary>
      protected void DDLSortDep_SelectedIndexChanged(System.Object sender, System.EventArgs e)
      {
          // A filter change goes back to the first page with no selection and then requeries.
          LoadSortData();
      }


      // <summary>
      // 排序年月申請月份
      // </summary>
      protected void DDLSortMonth_SelectedIndexChanged(System.Object sender, System.EventArgs e)
      {
          LoadSortData();
      }


      protected void TBSearchSql_TextChanged(object sender, EventArgs e)
      {
          if (string.Compare(TBSearchSql.Text, "") != 0)
          {
              string _parBgtUnitNo = "";
              string _parField = "";
              int _parAcmNo = 0;
              int _parSMonth = 0;
              int _parEMonth = 0;
              // Looks the word number up in the current year. On "OK" the ref values hold its unit
              // (work or budget unit, per LoadSortDepFlag), acmNo, month and a start month of 0.
              string Msg = CoreFun.ChkSearchAcmWordNumM(intDefYear, Strings.Trim(TBSearchSql.Text), strModFlag, strDefDepNo, strDefKidNum, strDefBgtKind, "M", strLoadSortDepFlag, strShowNotUnitPass, ref _parBgtUnitNo, ref _parAcmNo, ref _parEMonth, ref _parSMonth, ref _parField);
              if (Operators.CompareString(Msg, "OK", false) == 0)
              {
                  // Clears any leftover condition fragment so the search requery is not narrowed
                  // by an earlier one.
                  TBFindSql.Value = "";
                  ListItemCollection _items = DDLSortDep.Items;
                  // Selects the row's unit in the department filter; an unknown unit leaves
                  // nothing selected.
                  DDLSortDep.SelectedIndex = WebDDListFun.FindIdx(ref _items, _parBgtUnitNo ?? "", false);

                  DDLSortPassFlag.SelectedIndex = this.DDLSortPassFlag.Items.Count - 1;
                  // With no month selected, BindGrid1Data takes the month from _parEMonth instead
                  // of the list.
                  DDLSortMonth.SelectedIndex = -1;

                  // A start month of 0 with the row's month lists only that month; for example,
                  // month 7 gives acmMonth=7. The grid then moves to the page and row holding the
                  // searched word number.
                  MoveToCurrentData(0, Strings.Trim(TBSearchSql.Text), Defense_XSS.XSSHtmlEncode(TBFindSql.Value, 99), null, _parSMonth, _parEMonth);
              }
              else
              {
                  ToolsFun.WebMsgFun.Show(Msg);
              }
          }
          TBSearchSql.Text = "尋找動支編號";
      }

      #endregion
      #region "Grid1相關函數"

      // +++++++++++++++++++++++++++++++++++++ >>
      private void BindGrid1Data(int parAcmNo = -1, string parAcmWordNum = null, int parSMonth = 0, int parEMonth = 0, string parWorkUnitNo = null, string parBgtUnitNo = null, string parField = null, string parWhereTxt = null, string parOrderTxt = null)
      {
          DataTable _dt;
          // The three branches differ only in which unit column the department filter goes to:
          // mode 5, or LoadSortDepFlag other than 0, uses the budget unit; LoadSortDepFlag 0 uses
          // the work unit.
          if (Operators.CompareString(strModFlag, "5", false) == 0)
          {
              // Explicit arguments win over the filter lists: a non-zero parEMonth replaces
              // DDLSortMonth, and a non-null parBgtUnitNo replaces DDLSortDep. The condition
              // fragment and sort order always come from TBFindSql and TBOrderTxt.
              _dt = LoadGrid1Data(parAcmNo, parAcmWordNum, parSMonth, Conversions.ToInteger(Interaction.IIf(parEMonth != 0, parEMonth, Defense_XSS.XSSHtmlEncode(DDLSortMonth.SelectedValue, 99))), parBgtUnitNo: Conversions.ToString(Interaction.IIf(Operators.CompareString(parBgtUnitNo, null, false) != 0, parBgtUnitNo, Defense_XSS.XSSHtmlEncode(DDLSortDep.SelectedValue, 99))), parField: parField, parWhereTxt: Defense_XSS.XSSHtmlEncode(TBFindSql.Value, 99), parOrderTxt: Defense_XSS.XSSHtmlEncode(TBOrderTxt.Value, 99));
          }
          else
          {
              if (Conversions.ToDouble(strLoadSortDepFlag) == 0)
              {
                  _dt = LoadGrid1Data(parAcmNo, parAcmWordNum, parSMonth, Conversions.ToInteger(Interaction.IIf(parEMonth != 0, parEMonth, Defense_XSS.XSSHtmlEncode(DDLSortMonth.SelectedValue, 99))), parWorkUnitNo: Conversions.ToString(Interaction.IIf(Operators.CompareString(parBgtUnitNo, null, false) != 0, parBgtUnitNo, Defense_XSS.XSSHtmlEncode(DDLSortDep.SelectedValue, 99))), parField: parField, parWhereTxt: Defense_XSS.XSSHtmlEncode(TBFindSql.Value, 99), parOrderTxt: Defense_XSS.XSSHtmlEncode(TBOrderTxt.Value, 99));
              }
              else
              {
                  _dt = LoadGrid1Data(parAcmNo, parAcmWordNum, parSMonth, Conversions.ToInteger(Interaction.IIf(parEMonth != 0, parEMonth, Defense_XSS.XSSHtmlEncode(DDLSortMonth.SelectedValue, 99))), parBgtUnitNo: Conversions.ToString(Interaction.IIf(Operators.CompareString(parBgtUnitNo, null, false) != 0, parBgtUnitNo, Defense_XSS.XSSHtmlEncode(DDLSortDep.SelectedValue, 99))), parField: parField, parWhereTxt: Defense_XSS.XSSHtmlEncode(TBFindSql.Value, 99), parOrderTxt: Defense_XSS.XSSHtmlEncode(TBOrderTxt.Value, 99));
              }

          }

          // Only the source is set here. PreRender binds it when BindFlag is true, so several
          // requeries in one request still bind once.
          DataGrid1.DataSource = _dt;
          BindFlag = true;

      }


      // +++++++++++++++++++++++++++++++++++++ >>
      private DataTable LoadGrid1Data(int parAcmNo = -1, string parAcmWordNum = null, int parSMonth = 0, int parEMonth = 0, string parWorkUnitNo = null, string parBgtUnitNo = null, string parField = null, string parWhereTxt = null, string parOrderTxt = null)
      {
          // A word number from the query string overrides the month and pass filters, and in modes
          // 2 and 3 also the unit filter, so that row is not filtered out.
          if (Operators.CompareString(strAcmWordNum, "", false) != 0)
          {
              DDLSortMonth.SelectedIndex = -1;
              DDLSortPassFlag.SelectedIndex = this.DDLSortPassFlag.Items.Count - 1;
              parSMonth = 0;
              parEMonth = 0;
              if (Operators.CompareString(strModFlag, "2", false) == 0 || Operators.CompareString(strModFlag, "3", false) == 0)
              {
                  DDLSortDep.SelectedIndex = -1;
                  parWorkUnitNo = null;
                  parBgtUnitNo = null;
              }
          }

          DataTable _dt;

          string dynSql = "";
          // Own rows only: matched by employee number when the session has one; an empty or
          // missing number falls back to the work user's name.
          if (intHisListFlag == 9)
          {
              //20160127 add
              if (Operators.CompareString(strDefUserNo, null, false) != 0)
                  dynSql = dynSql + " And M.acmEmpNo='" + Strings.Replace(strDefUserNo, "'", "''") + "'";
              else
                  dynSql = dynSql + " And M.acmWorkUserNo=N'" + Strings.Replace(strDefUserName, "'", "''") + "'";
          }
          if (intHisListFlag == 2)
              //以清單帶出各科室核定之動支或公出資料為主
                dynSql = dynSql + " And M.acmTeaCode='" + Strings.Replace(strDefTeamNo, "'", "''") + "'";

          // The mode decides what the selected pass value is compared with: in mode 2 the
          // accounting pass flag; in mode 3 the lowest acmProdAssFlag of the row's actMainProd
          // rows, '0' when there are none; in mode 5 the unit flag; in other modes it depends on
          // SortPassStage. An empty selected value adds no pass condition. Modes 2 and 3 also
          // require a unit pass flag of '1' when ShowNotUnitPass is "0".
          switch (strModFlag ?? "")
          {
              case "2":
                  {
                      //20151202 add 入口室尚未核章，管制組新建不出來的問題解決
                      if (Operators.CompareString(strShowNotUnitPass, "0", false) == 0)
                              dynSql += " And IsNull(M.acmUnitPassFlag,'0')='1' ";

                      if (Operators.CompareString(DDLSortPassFlag.SelectedValue, "", false) != 0)
                          dynSql = dynSql + " And IsNull(M.acmPassFlag,'0')='" + Defense_XSS.XSSHtmlEncode(DDLSortPassFlag.SelectedValue, 99) + "'";

                      break;
                  }
              case "3":
                  {
                      //20151202 add 入口室尚未核章，管制組新建不出來的問題解決
                      if (Operators.CompareString(strShowNotUnitPass, "0", false) == 0)
                          dynSql += " And IsNull(M.acmUnitPassFlag,'0')='1' ";
                      if (Operators.CompareString(DDLSortPassFlag.SelectedValue, "", false) != 0)
                          dynSql = dynSql + " And IsNull((Select Min(IsNull(acmProdAssFlag,'0')) From actMainProd MP Where MP.acmYear=M.acmYear And MP.acmNo=M.acmNo),'0')='" + Defense_XSS.XSSHtmlEncode(DDLSortPassFlag.SelectedValue, 99) + "'";


                      break;
                  }
              case "5":
                  {

                      if (Operators.CompareString(DDLSortPassFlag.SelectedValue, "", false) != 0)
                          dynSql = dynSql + " And IsNull(M.acmUnitPassFlag,'0')='" + Defense_XSS.XSSHtmlEncode(DDLSortPassFlag.SelectedValue, 99) + "'";
                      break;
                  }

              default:
                  {
                      if (Operators.CompareString(DDLSortPassFlag.SelectedValue, "", false) != 0)
                      {
                          if (Operators.CompareString(strSortPassStage, "2", false) == 0)
                              dynSql = dynSql + " And IsNull(M.acmPassFlag,'0')='" + Defense_XSS.XSSHtmlEncode(DDLSortPassFlag.SelectedValue, 99) + "'";
                          else if (Operators.CompareString(strSortPassStage, "3", false) == 0)
                              dynSql = dynSql + " And IsNull((Select Min(IsNull(acmProdAssFlag,'0')) From actMainProd MP Where MP.acmYear=M.acmYear And MP.acmNo=M.acmNo),'0')='" + Defense_XSS.XSSHtmlEncode(DDLSortPassFlag.SelectedValue, 99) + "'";
                          else
                              dynSql = dynSql + " And IsNull(M.acmUnitPassFlag,'0')='" + Defense_XSS.XSSHtmlEncode(DDLSortPassFlag.SelectedValue, 99) + "'";
                      }

                      break;
                  }
          }

          // This fragment starts with Or, and the And terms after it bind tighter, so the query
          // becomes (all earlier conditions) Or (word number = saved one And later terms). The
          // just-saved row is therefore listed whatever the month, unit and pass filters are.
          if (Operators.CompareString(strLoadAddMe, "", false) != 0)
              dynSql = dynSql + " Or M.acmWordNum='" + Strings.Replace(strLoadAddMe, "'", "''") + "'\r\n";
          // The configured budget kind applies to every list; rows with a null kind compare as
          // '0'.
          if (Operators.CompareString(strDefBgtKind, "", false) != 0)
              dynSql = dynSql + " And IsNull(M.acmBgtKind,'0')='" + Strings.Replace(strDefBgtKind, "'", "''") + "'\r\n";
          parWhereTxt = parWhereTxt + dynSql;


          if (Operators.CompareString(strAcmWordNum, "", false) != 0)
          {
              parWhereTxt = parWhereTxt + " And M.acmWordNum='" + Strings.Replace(strAcmWordNum, "'", "''") + "'";
          }

          // parAcmNo -1 and months 0 mean no filter in GetAllActMainDT; the assembled parWhereTxt
          // and the order text are appended as given.
          _dt = BaseAct.GetAllActMainDT(intDefYear, strDefKidNum, 0, parAcmNo, parAcmWordNum, "-1", parSMonth, parEMonth, null, parWorkUnitNo, parBgtUnitNo, -1, 0, 0, -1, parField, parWhereTxt, parOrderTxt, "0", null, null, null, "1");

          // Shows the row count with a thousands separator; for example, 1234 shows as "1,234".
          LBRecordCnt.Text = Strings.Format(_dt.Rows.Count, "#,0");
          return _dt;
      }

      // DG ItemCreated start
      private void DataGrid1_ItemCreated(object sender, DataGridItemEventArgs e)
      {
          // The pager row has a single cell, which is made to span 9 columns.
          if (e.Item.ItemType == ListItemType.Pager)
              ((TableCell)e.Item.Controls[0]).Attributes.Add("colspan", "9");
      }


      protected void DataGrid1_ItemDataBound(object sender, DataGridItemEventArgs e)
      {
          // Cell 3 (zero-based) is shown as a Minguo date after < and > are encoded. Text not in
          // yyyy/MM/dd form is left as it is.
          if (e.Item.ItemType == ListItemType.AlternatingItem | e.Item.ItemType == ListItemType.Item | e.Item.ItemType == ListItemType.SelectedItem)
              e.Item.Cells[3].Text = BaseBiz.WDateToCDate(Defense_XSS.XSSHtmlEncode(e.Item.Cells[3].Text, 99));
      }

      protected void DataGrid1_SelectedIndexChanged(System.Object sender, System.EventArgs e)
      {
          // While adding, editing or searching, a grid click is undone by restoring the index
          // saved by GetCurrentIndex, so the form is not overwritten. Otherwise the form shows the
          // clicked row.
          if (Conversions.ToBoolean(Operators.OrObject(Operators.OrObject(Operators.CompareObjectEqual(ViewState["strWorkStatus"], "add", false), Operators.CompareObjectEqual(ViewState["strWorkStatus"], "edit", false)), Operators.CompareObjectEqual(ViewState["strWorkStatus"], "search", false))))
              DataGrid1.SelectedIndex = Conversions.ToInteger(ViewState["intRecNo"]);
          else
              ShowGrid1Data();
      }

      protected void DataGrid1_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
      {
          // A new page has no selection, so the requery makes PreRender blank the form.
          DataGrid1.CurrentPageIndex = e.NewPageIndex;
          DataGrid1.SelectedIndex = -1;
          BindGrid1Data();
      }

      private void GetCurrentIndex()
      {
          ViewState["intRecNo"] = DataGrid1.SelectedIndex;
      }

      private void DisableGrid1LinkBtn()
      {
          // Assumes cell 0 of every item holds a LinkButton as its first control; the cast throws
          // otherwise.
          foreach (DataGridItem _item in DataGrid1.Items)
              ((LinkButton)_item.Cells[0].Controls[0]).Enabled = false;
      }

      private void ClearGrid1Index()
      {
          DataGrid1.SelectedIndex = -1;
          DataGrid1.CurrentPageIndex = 0;
      }

      private void LoadSortData()
      {
          ClearGrid1Index();
          BindGrid1Data();
      }

      // 依月份重新查詢，並移到該動支編號所在的頁與列
      private void MoveToCurrentData(int parAcmNo, string parAcmWordNum, string parWhereTxt, string parField, int parSMonth, int parEMonth)
      {
          // The search starts from the first page with no selection, and MoveToGrid1Row then moves
          // the grid to the searched row.
          ClearGrid1Index();
          BindGrid1Data(parAcmNo, null, parSMonth, parEMonth, parField: parField, parWhereTxt: parWhereTxt);
          MoveToGrid1Row("acmWordNum='" + Strings.Replace(parAcmWordNum, "'", "''") + "'");
      }

      private void MoveToGrid1Row(string parFilter)
      {
          // Works on the DataTable BindGrid1Data has just assigned, before PreRender binds it, so
          // positions follow the query order.
          DataTable _dt = (DataTable)DataGrid1.DataSource;
          foreach (DataRow _dr in _dt.Select(parFilter))
          {
              int _idx = _dt.Rows.IndexOf(_dr);
              // Maps the row position to a page and a row: position 23 with PageSize 10 gives page
              // 2, row 3. With several matches the last one wins; with none, the page and
              // selection are left as they were.
              DataGrid1.CurrentPageIndex = _idx / DataGrid1.PageSize;
              DataGrid1.SelectedIndex = _idx % DataGrid1.PageSize;
          }
      }

      // 表單顯示選取之動支，未選取則清空
      private void ShowGrid1Data()
      {
          // An index outside the current page's items means nothing is selected, so the form is
          // blanked.
          if (DataGrid1.SelectedIndex < 0 | DataGrid1.SelectedIndex > DataGrid1.Items.Count - 1)
          {
              TxtClear(false);
              return;
          }
          // Reloads the row from the database by the current year and acmNo rather than reading
          // grid cells; Rows[0] requires that row to still exist.
          DataRow _dr = BaseAct.GetAllActMainDT(intDefYear, strDefKidNum, 0, Conversions.ToInteger(DataGrid1.DataKeys[DataGrid1.SelectedIndex]), null, "-1", 0, 0, null, null, null, -1, 0, 0, -1, null, null, null, "0", null, null, null, "1").Rows[0];
          TBAcmWordNum.Text = Conversions.ToString(_dr["acmWordNum"]);
          // acmNo goes into the ToolTip, where UpdateEditData and the detail controls read it.
          TBAcmWordNum.ToolTip = Conversions.ToString(_dr["acmNo"]);
          TBAcmTopWordNum.Text = Conversions.ToString(_dr["acmTopWordNum"]);
          // The stored date is converted back to the Minguo form the form expects.
          TBAcmMarkDate.Text = BaseBiz.WDateToCDate(Conversions.ToString(_dr["acmMarkDate"]));
          ListItemCollection _items = DDLWorkDep.Items;
          DDLWorkDep.SelectedIndex = WebDDListFun.FindIdx(ref _items, Conversions.ToString(_dr["acmWorkUnitNo"]), false);
          TBEmpName.Text = Conversions.ToString(_dr["acmWorkUserNo"]);
          TBAcmMemo.Text = Conversions.ToString(_dr["acmMemo"]);
          TBAcmMoney.Text = Conversions.ToString(_dr["acmMoney"]);
          CBAccPassFlag.Checked = Operators.CompareString(Conversions.ToString(_dr["acmPassFlag"]), "1", false) == 0;
          CBSecrearyFlag.Checked = Operators.CompareString(Conversions.ToString(_dr["acmSecrearyFlag"]), "1", false) == 0;
          CBAcmUnitPassFlag.Checked = Operators.CompareString(Conversions.ToString(_dr["acmUnitPassFlag"]), "1", false) == 0;
          TBCateGrpFlag.Text = Conversions.ToString(_dr["acmCateGrpFlag"]);
          // Points objCtrl2 at this row's acmNo so its detail data follows the selection.
          objCtrl2.SetDefAcmNo = Conversions.ToInteger(_dr["acmNo"]);
      }

      #endregion
    }
}
