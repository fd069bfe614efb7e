namespace CRUDentity
{
    public partial class crud1
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.GridView grdEmployess;
        protected global::System.Web.UI.WebControls.TextBox txtEmpID;
        protected global::System.Web.UI.WebControls.TextBox txtEmployeeName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rqrdEmployeeName;
        protected global::System.Web.UI.WebControls.TextBox txtAddress;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rqrdAddress;
        protected global::System.Web.UI.WebControls.Button btnInsert;
        protected global::System.Web.UI.WebControls.DropDownList ddleditEmpID;
        protected global::System.Web.UI.WebControls.TextBox txtedtEmployeeName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rqrdedtEmpName;
        protected global::System.Web.UI.WebControls.TextBox txtedtEmpAddress;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rqrdedtEmpAddress;
        protected global::System.Web.UI.WebControls.Button btnUpdate;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmpID;
        protected global::System.Web.UI.WebControls.Button btnDelete;
    }
}
