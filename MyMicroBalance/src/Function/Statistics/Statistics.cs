/*
 * Base for the statistics classes, holding the datamodel they read; setCurrentYearDataModel
 * replaces it for every later call on the instance.
 */
using MyMicroBalance.Datamodel;

namespace MyMicroBalance.Function.Statistics
{
    public class Statistics
    {
        protected Datamodel.Datamodel datamodel;

        public Statistics(Datamodel.Datamodel datamodel)
        {
            this.datamodel = datamodel;
        }

        public void setCurrentYearDataModel(MyMicroBalance.Datamodel.Datamodel datamodel)
        {
            this.datamodel = datamodel;
        }
    }
}
