/*
 * Base class that gives each subclass a settable CContext, through which the subclasses reach each
 * other's services.
 */
namespace tw.com.fenreren.prescription.tools.NhiAgent.common
{
    public abstract class CAbstractFactory
    {
        protected CContext iv_context; 

        public CContext context {
            get { return iv_context; }
            set
            {
                iv_context = value;
            }
        }
    }
}
