<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="crud1.aspx.cs" Inherits="CRUDentity.crud1" %>

<!DOCTYPE html>
<html>
<head>
    <title>Employees</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:GridView ID="grdEmployess" runat="server" />
        <p>
            ID <asp:TextBox ID="txtEmpID" runat="server" />
            Name <asp:TextBox ID="txtEmployeeName" runat="server" />
            <asp:RequiredFieldValidator ID="rqrdEmployeeName" runat="server" ControlToValidate="txtEmployeeName" ValidationGroup="g" ErrorMessage="Enter the name" />
            Address <asp:TextBox ID="txtAddress" runat="server" />
            <asp:RequiredFieldValidator ID="rqrdAddress" runat="server" ControlToValidate="txtAddress" ValidationGroup="g" ErrorMessage="Enter the address" />
            <asp:Button ID="btnInsert" runat="server" Text="Insert" ValidationGroup="g" OnClick="btnInsert_Click" />
        </p>
        <p>
            ID <asp:DropDownList ID="ddleditEmpID" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddleditEmpID_SelectedIndexChanged" />
            Name <asp:TextBox ID="txtedtEmployeeName" runat="server" />
            <asp:RequiredFieldValidator ID="rqrdedtEmpName" runat="server" ControlToValidate="txtedtEmployeeName" ValidationGroup="g1" ErrorMessage="Enter the name" />
            Address <asp:TextBox ID="txtedtEmpAddress" runat="server" />
            <asp:RequiredFieldValidator ID="rqrdedtEmpAddress" runat="server" ControlToValidate="txtedtEmpAddress" ValidationGroup="g1" ErrorMessage="Enter the address" />
            <asp:Button ID="btnUpdate" runat="server" Text="Update" ValidationGroup="g1" OnClick="btnUpdate_Click" />
        </p>
        <p>
            ID <asp:DropDownList ID="ddlEmpID" runat="server" />
            <asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
        </p>
    </form>
</body>
</html>
