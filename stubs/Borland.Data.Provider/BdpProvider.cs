//Stand-in for Borland's Data Provider (BDP), which is not served: only the members that
//the page calls, handing the work to the Firebird ADO.NET client (Firebird stands in for InterBase).
using FirebirdSql.Data.FirebirdClient;

namespace Borland.Data.Common
{
   public enum BdpType
   {
      String
   }
}

namespace Borland.Data.Provider
{
   public class BdpConnection
   {
      internal FbConnection FConnection = new FbConnection();
      private string FConnectionString;

      //The InterBase driver's options; the Firebird client's defaults serve.
      public string ConnectionOptions;

      //BDP's "key=value;" form: database=host:path, username and password reach the Firebird client;
      //assembly, vendorclient and provider name the InterBase driver and are not needed.
      public string ConnectionString
      {
         get
         {
            return this.FConnectionString;
         }
         set
         {
            this.FConnectionString = value;
            FbConnectionStringBuilder Builder = new FbConnectionStringBuilder();
            foreach (string Pair in value.Split(';'))
            {
               int Equal = Pair.IndexOf('=');
               string Key = Pair.Substring(0, Equal < 0 ? 0 : Equal).Trim().ToLowerInvariant();
               string Value = Pair.Substring(Equal + 1);
               if (Key == "database")
               {
                  int Colon = Value.IndexOf(':');
                  Builder.DataSource = Value.Substring(0, Colon);
                  Builder.Database = Value.Substring(Colon + 1);
               }
               else if (Key == "username")
               {
                  Builder.UserID = Value;
               }
               else if (Key == "password")
               {
                  Builder.Password = Value;
               }
            }
            this.FConnection.ConnectionString = Builder.ConnectionString;
         }
      }

      public void Open()
      {
         this.FConnection.Open();
      }

      public void Close()
      {
         this.FConnection.Close();
      }
   }

   public class BdpTransaction
   {
   }

   public class BdpParameter
   {
      internal FbParameter FParameter;

      public object Value
      {
         get
         {
            return this.FParameter.Value;
         }
         set
         {
            this.FParameter.Value = value;
         }
      }
   }

   //The parameters of a command, bound to its ? marks in the order they were added.
   public class BdpParameterCollection
   {
      private FbParameterCollection FParameters;

      internal BdpParameterCollection(FbParameterCollection Parameters)
      {
         this.FParameters = Parameters;
      }

      /// <summary>
      /// The type is ignored and every parameter is made VarChar, where BDP would give the
      /// parameter the BdpType asked for.
      /// </summary>
      public BdpParameter Add(string Name, Borland.Data.Common.BdpType Type)
      {
         BdpParameter Parameter = new BdpParameter();
         Parameter.FParameter = this.FParameters.Add(Name, FbDbType.VarChar);
         return Parameter;
      }
   }

   public class BdpCommand
   {
      private FbCommand FCommand;
      public BdpParameterCollection Parameters;

      //Without a transaction the Firebird client runs each command in one of its own.
      public BdpCommand(string CommandText, BdpConnection Connection, BdpTransaction Transaction)
      {
         this.FCommand = new FbCommand(CommandText, Connection.FConnection);
         this.Parameters = new BdpParameterCollection(this.FCommand.Parameters);
      }

      public void Prepare()
      {
         this.FCommand.Prepare();
      }

      public int ExecuteNonQuery()
      {
         return this.FCommand.ExecuteNonQuery();
      }

      public System.Data.Common.DbDataReader ExecuteReader()
      {
         return this.FCommand.ExecuteReader();
      }
   }
}
