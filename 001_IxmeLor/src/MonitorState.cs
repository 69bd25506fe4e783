/*
 * Holds display state for a monitoring screen (a running flag, panel open flags, a mode index,
 * status messages and counters kept as text) and raises PropertyChanged so that bound views
 * refresh. The three boolean properties notify only when the value actually changes. The int and
 * string properties notify on every assignment, even when the value is the same. ControlModeIndex
 * never notifies.
 */
using System.ComponentModel;

namespace IxmeLor{
    public class MonitorState: INotifyPropertyChanged{
        /// <summary>
        /// Listeners match on this name string, so it must equal the property name exactly; a
        /// mismatch leaves bound views showing stale values.
        /// </summary>
        private void NotifyPropertyChanged(string info){
        
            // The event is null while nobody has subscribed, and invoking it then would throw a
            // NullReferenceException.
            if (PropertyChanged != null){
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        /// <summary>
        /// Plain auto-property with no notification, so listeners must re-read it to see changes.
        /// </summary>
        public int ControlModeIndex {get; set;}
        private bool bIsRuning = false;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The name passed on is "IsRuning" with this spelling, so renaming the property also means
        /// changing the string.
        /// </summary>
        public bool IsRuning{
            get { return this.bIsRuning; }
            set{
                // Assigning the current value again is silent and raises no event.
                if (value != this.bIsRuning){
                    this.bIsRuning = value;
                    NotifyPropertyChanged("IsRuning");
                }
            }
        }
        private bool bIsMainCvsOpen= false;
        public bool IsMainCvsOpen{
            get { return this.bIsMainCvsOpen; }
            set{
                if (value != this.bIsMainCvsOpen){
                    this.bIsMainCvsOpen = value;
                    NotifyPropertyChanged("IsMainCvsOpen");
                }
            }
        }
        
        /// <summary>
        /// Starts at 6 until a caller assigns another value.
        /// </summary>
        private int IresCharge = 6;
        public int resCharge{
            get { return this.IresCharge; }
            set{
               // Stored and announced without any equality check, so setting 6 to 6 still raises
               // PropertyChanged.
               IresCharge=value;
                if(PropertyChanged!= null){
                    NotifyPropertyChanged("resCharge");
                }
                
            }
        }
        /// <summary>
        /// Starts true, while the other two flags start false, so this panel begins in the open
        /// state.
        /// </summary>
        private bool bIsbottomCvsOpen=true;
        public bool IsbottomCvsOpen{
            get {return this.bIsbottomCvsOpen;}
            set{
                if (value!=this.bIsbottomCvsOpen){
                    this.bIsbottomCvsOpen = value;
                    NotifyPropertyChanged("IsbottomCvsOpen");
                }
            }
        }
        /// <summary>
        /// Default status text shown until a caller replaces it; any string, including null, is
        /// stored as given.
        /// </summary>
        private string dstrMsg="USB is unconnect!";
        public string strMsg{
            get{return this.dstrMsg;}
            set{
                this.dstrMsg = value;
                if (PropertyChanged != null){
                    NotifyPropertyChanged("strMsg");
                }
            }
        }
        private string dstrMsg1 = "MP2672 is unconnect!";
        public string strMsg1{
            get{ return this.dstrMsg1; }
            set{
                this.dstrMsg1 = value;
                if (PropertyChanged != null){
                    NotifyPropertyChanged("strMsg1");
                }
            }
        }
        /// <summary>
        /// The counter properties from here on hold text rather than numbers and start at "0", so
        /// callers format values before assigning them.
        /// </summary>
        private string dstrCountLableContent = "0";
        public string strCountLableContent{
            get{ return this.dstrCountLableContent; }
            set{
                this.dstrCountLableContent = value;
                if (PropertyChanged != null){
                    NotifyPropertyChanged("strCountLableContent");
                }
            }
        }
        private string dstrError = "0";
        public string strError{
            get{ return this.dstrError; }
            set{
                this.dstrError = value;
                if (PropertyChanged != null){
                    NotifyPropertyChanged("strError");
                }
            }
        }
            private string dstrRight = "0";
        public string strRight{
            get{ return this.dstrRight; }
            set{
                this.dstrRight = value;
                if (PropertyChanged != null){
                    NotifyPropertyChanged("strRight");
                }
            }
        }
        private string dstrOutput = "0";
        public string strOutput{
            get{ return this.dstrOutput; }
            set{
                this.dstrOutput = value;
                if (PropertyChanged != null){
                    NotifyPropertyChanged("strOutput");
                }
            }
        }
        private string dstrInput = "0";
        public string strInput{
            get{ return this.dstrInput; }
            set{
                this.dstrInput = value;
                if (PropertyChanged != null){
                    NotifyPropertyChanged("strInput");
                }
            }
        }
        /// <summary>
        /// The two percentage texts start empty rather than "0", so a bound view shows nothing
        /// until the first assignment.
        /// </summary>
        private string dstrRightPer = "";
        public string strRightPer{
            get{ return this.dstrRightPer; }
            set{
                this.dstrRightPer = value;
                if (PropertyChanged != null){
                    NotifyPropertyChanged("strRightPer");
                }
            }
        }
        private string dstrErrorPer="";
        public string strErrorPer{
            get{ return this.dstrErrorPer; }
            set{
                this.dstrErrorPer= value;
                if (PropertyChanged != null){
                    NotifyPropertyChanged("strErrorPer");
                }
            }
        }
    }
}
