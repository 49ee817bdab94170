using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;

namespace MyMicroBalance.Function.IO.Datasource
{
    /// <summary>
    /// Opens, checks and creates the stores (CommonDatasource) of one kind.
    /// </summary>
    public abstract class CommonDatamanager
    {
        protected ExceptionHandler exceptionHandler;
        protected Parameter parameter;
        protected CommonDatasource activeDatasource;

        /// <summary>
        /// On success ResObject holds the opened CommonDatasource.
        /// </summary>
        public abstract ResultObject loadDatasource(string connectionString, string password, Datamodel.Datamodel datamodel);

        public abstract bool checkDatasourcePassword(string connectionString, string password, Datamodel.Datamodel datamodel);

        public abstract bool createDatasource(string connectionString, string password, Datamodel.Datamodel datamodel);

        public abstract bool existsDatasource(string connectionString, string password, Datamodel.Datamodel datamodel);
    }
}
