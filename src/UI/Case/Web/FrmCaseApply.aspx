<%@ Page Language="C#" AutoEventWireup="false" Inherits="UI.Case.Web.FrmCaseApply" %>
<%@ Register TagPrefix="tm" Namespace="TM.Controller" Assembly="UI.Case.Web" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>動支申請</title></head>
<body>
<form id="form1" runat="server">
動支編號 <asp:TextBox ID="TBAcmWordNum" runat="server" ReadOnly="true" />
上層動支編號 <asp:TextBox ID="TBAcmTopWordNum" runat="server" />
申請日期 <asp:TextBox ID="TBAcmMarkDate" runat="server" /><br />
申請單位 <asp:DropDownList ID="DDLWorkDep" runat="server" DataTextField="depName" DataValueField="depNo" />
承辦人 <asp:TextBox ID="TBEmpName" runat="server" />
金額 <asp:TextBox ID="TBAcmMoney" runat="server" /><br />
事由 <asp:TextBox ID="TBAcmMemo" runat="server" TextMode="MultiLine" /><br />
<asp:CheckBox ID="CBAcmUnitPassFlag" runat="server" Text="單位核章" />
<asp:CheckBox ID="CBSecrearyFlag" runat="server" Text="秘書核章" />
<asp:CheckBox ID="CBAccPassFlag" runat="server" Text="會計核章" /><br />
經費類別 <asp:RadioButtonList ID="CBCateGrpFlag" runat="server" AutoPostBack="true" RepeatLayout="Flow" RepeatDirection="Horizontal">
<asp:ListItem Value="1">經常門</asp:ListItem><asp:ListItem Value="2">資本門</asp:ListItem></asp:RadioButtonList>
<asp:TextBox ID="TBCateGrpFlag" runat="server" ReadOnly="true" />
<tm:CtrlOutlay ID="objCtrl2" runat="server" /><br />
<asp:Button ID="BtnAdd" runat="server" Text="新增" /> <asp:Button ID="BtnEdit" runat="server" Text="修改" />
<asp:Button ID="BtnSave" runat="server" Text="存檔" /> <asp:Button ID="BtnCancel" runat="server" Text="取消" />
<asp:Button ID="BtnDelete" runat="server" Text="刪除" /> <asp:Button ID="BtnSearch" runat="server" Text="查詢" />
<input type="hidden" id="TBFindSql" runat="server" /><input type="hidden" id="TBOrderTxt" runat="server" />
<hr />
<asp:TextBox ID="TBSearchSql" runat="server" AutoPostBack="true" OnTextChanged="TBSearchSql_TextChanged" Text="尋找動支編號" />
單位 <asp:DropDownList ID="DDLSortDep" runat="server" AutoPostBack="true" AppendDataBoundItems="true" DataTextField="depName" DataValueField="depNo" OnSelectedIndexChanged="DDLSortDep_SelectedIndexChanged">
<asp:ListItem Value="">全部</asp:ListItem></asp:DropDownList>
月份 <asp:DropDownList ID="DDLSortMonth" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DDLSortMonth_SelectedIndexChanged">
<asp:ListItem Value="0">全部</asp:ListItem></asp:DropDownList>
核章 <asp:DropDownList ID="DDLSortPassFlag" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DDLSortDep_SelectedIndexChanged">
<asp:ListItem Value="0">未核</asp:ListItem><asp:ListItem Value="1">已核</asp:ListItem><asp:ListItem Value="">全部</asp:ListItem></asp:DropDownList>
共 <asp:Label ID="LBRecordCnt" runat="server" /> 筆
<asp:DataGrid ID="DataGrid1" runat="server" AutoGenerateColumns="false" AllowPaging="true" DataKeyField="acmNo" SelectedItemStyle-BackColor="Yellow" PagerStyle-Mode="NumericPages"
  OnItemDataBound="DataGrid1_ItemDataBound" OnSelectedIndexChanged="DataGrid1_SelectedIndexChanged" OnPageIndexChanged="DataGrid1_PageIndexChanged">
<Columns>
<asp:ButtonColumn CommandName="Select" Text="選取" />
<asp:BoundColumn DataField="acmWordNum" HeaderText="動支編號" />
<asp:BoundColumn DataField="depName" HeaderText="申請單位" />
<asp:BoundColumn DataField="acmMarkDate" HeaderText="申請日期" />
<asp:BoundColumn DataField="acmWorkUserNo" HeaderText="承辦人" />
<asp:BoundColumn DataField="acmMemo" HeaderText="事由" />
<asp:BoundColumn DataField="acmMoney" HeaderText="金額" />
<asp:BoundColumn DataField="acmUnitPassFlag" HeaderText="單位核章" />
<asp:BoundColumn DataField="acmPassFlag" HeaderText="會計核章" />
</Columns></asp:DataGrid>
</form>
</body>
</html>
