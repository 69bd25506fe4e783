/*
 * Gives process-wide access to one PMBus and one HR1200PMBus, each created on first read with
 * double-checked locking on a shared lock object. The two are separate instances, so each keeps
 * its own adapter-open flags and needs its own CheckUSBStatus call.
 */
namespace MITAZO
{
    public class GALVEREX
    {
        private static readonly object obj = new object();
        private static volatile MITAZO.USB.PMBus _pmbus;
        private static volatile HR1200PMBus _hr1200pmbus;
        private GALVEREX()
        {

        }

        public static MITAZO.USB.PMBus PMBus
        {
            get
            {
                if (_pmbus == null)
                {
                    lock (obj)
                    {
                        // The second null test inside the lock stops two threads that both saw
                        // null from each creating an instance.
                        if (_pmbus == null)
                        {
                            _pmbus = new MITAZO.USB.PMBus();
                        }
                    }
                }
                return _pmbus;
            }
        }

        public static MITAZO.HR1200PMBus hr1200pmbus
        {
            get
            {
                if (_hr1200pmbus == null)
                {
                    lock (obj)
                    {
                        if (_hr1200pmbus == null)
                        {
                            _hr1200pmbus = new MITAZO.HR1200PMBus();
                        }
                    }
                }
                return _hr1200pmbus;
            }
        }
    }
}
