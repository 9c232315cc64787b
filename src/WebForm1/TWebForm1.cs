using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Borland.Data.Provider;

namespace WebForm1
{
   /// <summary>
   /// Page that lists the TYPES table in DataGrid1 and lets each row's name be edited.
   /// </summary>
   [Borland.Delphi.TUnitName("WebForm1")]
   public class TWebForm1 : System.Web.UI.Page
   { 
      protected Borland.Data.Provider.BdpConnection BdpConnection1;
      protected System.Web.UI.WebControls.DataGrid DataGrid1;
   
      /// <summary>
      /// DataGrid1 is not created here, so it must already be set when OnInit runs.
      /// </summary>
      private void InitializeComponent()
      {
         System.Configuration.AppSettingsReader configurationAppSettings = new System.Configuration.AppSettingsReader();
         this.BdpConnection1 = new Borland.Data.Provider.BdpConnection();
         this.DataGrid1.CancelCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.DataGrid1_CancelCommand);
         this.DataGrid1.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.DataGrid1_EditCommand);
         this.DataGrid1.UpdateCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.DataGrid1_UpdateCommand);
         this.BdpConnection1.ConnectionOptions = "waitonlocks=False;transaction isolation=ReadCommitted;commitretain=False;sqldialect=3;servercharset=;rolename=myrole";
         this.BdpConnection1.ConnectionString = ((string)(configurationAppSettings.GetValue("BdpConnection1.ConnectionString", typeof(string))));
         this.Load += new System.EventHandler(this.Page_Load);
      }
   
      private void DataGrid1_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
      {
         // Setting the edit index and rebinding renders that row with text boxes.
         this.DataGrid1.EditItemIndex = e.Item.ItemIndex;
         this.DataGridDataBind();
      }
   
      private void DataGrid1_CancelCommand(object source,System.Web.UI.WebControls.DataGridCommandEventArgs e)
      {
         this.DataGrid1.EditItemIndex = -1;
         this.DataGridDataBind();
      }
   
      private void DataGrid1_UpdateCommand(object source,System.Web.UI.WebControls.DataGridCommandEventArgs e)
      { 
      //Get the zero-based location of the row being edited.
      //Cast the type and save it to a variable
      //for ease of use in building the sql statement.
         string Index = e.Item.ItemIndex.ToString();
      //Retrieve the new value from the textbox control.
         System.Web.UI.WebControls.TextBox TextBox1 = (System.Web.UI.WebControls.TextBox)e.Item.Cells[1].Controls[0];
         string TheNewName = TextBox1.Text;
      //Build an Update command using the Connection and other variables.
         Borland.Data.Provider.BdpCommand UpdateCommand = new Borland.Data.Provider.BdpCommand("UPDATE TYPES SET TNAME=? WHERE TYPEID=" + Index, this.BdpConnection1 , null);
         Borland.Data.Provider.BdpParameter NameParam = UpdateCommand.Parameters.Add("TNAME", Borland.Data.Common.BdpType.String);
         NameParam.Value = TheNewName;
      //Open the connection, Execute the Command, and Close() the Connection.
         this.BdpConnection1.Open();
         UpdateCommand.Prepare();
         UpdateCommand.ExecuteNonQuery();
         this.BdpConnection1.Close();
      //Turns the rows back to read only by setting the edit item to -1.
      //Note: This must be done before the DataGrid1 is rebound.
      //or the edit item will alwayse be the last row edited.
         this.DataGrid1.EditItemIndex = -1;
      //Finally, rebind the data so the changes show.
         this.DataGridDataBind();
      }
   
      /// <summary>
      /// Postbacks keep the grid from view state; the command handlers rebind when the data or the
      /// edit row changes.
      /// </summary>
      private void Page_Load(object sender, System.EventArgs e)
      { 
      //The IsPostBack property is true when the page is 
      // submitted to the server
         if (!this.IsPostBack)
         {
         //Add the code to bind the DataGrid1 control the first
         // tiem the page is executed
            this.DataGridDataBind();
         }
      }
   
      protected override void OnInit(System.EventArgs e)
      { 
      //InitializeComponent
         this.InitializeComponent();
         // The handlers must be attached before Load fires, so InitializeComponent runs before the
         // base OnInit.
         base.OnInit(e);
      }
   
      internal void DataGridDataBind()
      { 
      //This procedure will bind the DataGrid1 control. The Command is executed on the Connection,
      //the resulting data reader is assigned to the DataSource property and then the DataBind
      //method is executed.
      //create the command object so that the Connection property can be 
      //executed to retrieve the right information
         Borland.Data.Provider.BdpCommand MyCommand = new Borland.Data.Provider.BdpCommand("SELECT * FROM TYPES", this.BdpConnection1, null);
      //Open the connection
         this.BdpConnection1.Open();
      //bind the data reader to the DataGrid control
         this.DataGrid1.DataSource = MyCommand.ExecuteReader();
         // DataBind reads the data reader, which needs the connection open, so the connection is
         // closed only after binding.
         this.DataGrid1.DataBind();
      //close the connection
         this.BdpConnection1.Close();
      }

      static TWebForm1()
      {
         // Runs the unit class's static constructor before this page type is used.
         RuntimeHelpers.RunClassConstructor(typeof(WebForm1.Units.WebForm1).TypeHandle);
      }

   
      public TWebForm1()
      { 
      //constructors
      }
      [System.CLSCompliant(false), ComVisible(false)]
      public class TWebForm1ClassInfo : Borland.Delphi.ClassReference
      { 
      //virtual constructors defined in this class
         public static TWebForm1ClassInfo Instance = new TWebForm1ClassInfo();
         public TWebForm1ClassInfo()
         {
            FInstanceTypeHandle = typeof(TWebForm1).TypeHandle;
         }
      //static class constructor
         static TWebForm1ClassInfo()
         {
            RuntimeHelpers.RunClassConstructor(typeof(TWebForm1).TypeHandle);
         }

         public virtual object CreateInstance()// virtual constructor Create
         {
            object __result;
            __result = new TWebForm1();
            return __result;
         }
      }  // class TWebForm1ClassInfo

   }
}

namespace WebForm1.Units
{
   //The unit WebForm1's class: the unit has no initialization.
   public class WebForm1
   {
   }
}
