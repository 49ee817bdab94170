/*
 * Manages SQL Server datasources: loadDatasource wraps a connection string in a SqlDatabasesource
 * and makes it the active datasource, while existsDatasource tests reachability by opening and
 * closing a connection. Password checks and datasource creation are not supported and throw
 * NotImplementedException.
 */
using System;
using System.Data.SqlClient;

using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;

namespace MyMicroBalance.Function.IO.Datasource
{
    public class SqlDatabasemanager : CommonDatamanager
    {        
        /// <summary>
        /// Never left open between calls: loadDatasource does not open it, and existsDatasource
        /// closes it in finally.
        /// </summary>
        private SqlConnection mmbdbConnection;

        public SqlDatabasemanager()
            : base()
        {
            // Fills the inherited exceptionHandler and parameter fields from their shared
            // instances.
            this.exceptionHandler = ExceptionHandler.getInstance();
            this.parameter = Parameter.getInstance();
        }
        
        /// <summary>
        /// The password is ignored, and success only means the objects were constructed, not that
        /// the server is reachable.
        /// </summary>
        public override ResultObject loadDatasource(string connectionString, string password, Datamodel.Datamodel datamodel)
        {            
            ResultObject resObj = new ResultObject();
            CommonDatasource datasource = null;

            try
            {
                // The connection is only constructed here, not opened. existsDatasource reuses it,
                // or constructs one itself if none exists yet.
                this.mmbdbConnection = new SqlConnection(connectionString);
                datasource = new SqlDatabasesource(connectionString, this, datamodel);
                this.activeDatasource = datasource;
                resObj.Success = true;
                resObj.ResObject = datasource;

            }
            catch (Exception ex)
            {
                resObj.Success = false;
                this.exceptionHandler.logException("An error occured when loading a datasource: " + ex.ToString());
            }

            return resObj;
        }

        public override bool checkDatasourcePassword(string connectionString, string password, Datamodel.Datamodel datamodel)
        {
            throw new NotImplementedException("Database connection does not use a password!");
        }

        public override bool createDatasource(string connectionString, string password, Datamodel.Datamodel datamodel)
        {
            throw new NotImplementedException("Database can not be created by application!");
        }

        /// <summary>
        /// Returns true only when Open succeeds with the given string. Setting ConnectionString
        /// works here because the connection is always closed between calls.
        /// </summary>
        public override bool existsDatasource(string connectionString, string password, Datamodel.Datamodel datamodel)
        {
            bool success = false;

            try
            {
                if (mmbdbConnection == null)
                    mmbdbConnection = new SqlConnection();
                mmbdbConnection.ConnectionString = connectionString;
                mmbdbConnection.Open();
                success = true;
            }
            catch (Exception ex)
            {
                this.exceptionHandler.logException("An error occures when checking for existing datasource: " + ex.ToString());
            }
            finally
            {
                mmbdbConnection.Close();
            }

            return success;
        }
    }
}
