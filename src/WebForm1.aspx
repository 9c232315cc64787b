<%@ Page language="c#" AutoEventWireup="false" Inherits="WebForm1.TWebForm1" %>
<html>
<head><title>TYPES</title></head>
<body>
<form runat="server">
<asp:DataGrid id="DataGrid1" runat="server" AutoGenerateColumns="False">
<Columns>
<asp:EditCommandColumn EditText="Edit" UpdateText="Update" CancelText="Cancel" />
<asp:BoundColumn DataField="TNAME" HeaderText="TNAME" />
<asp:BoundColumn DataField="TYPEID" HeaderText="TYPEID" ReadOnly="True" />
</Columns>
</asp:DataGrid>
</form>
</body>
</html>
