/*
 * Runs a WPF window that reads and writes five 8-bit device registers through the pMBus object and
 * shows each register in several forms: per-bit ByteStatus flags, combo boxes, indicator buttons
 * and binary text boxes. UI event handlers and timer ticks never touch the bus themselves. They
 * only set a request flag. A background thread checks the flags between 100 ms sleeps, dispatches
 * a link check to the UI thread, then runs at most one pending request there and clears its flag.
 * The REG00–REG04 arrays are the shared state: ReadAll and Import unpack bytes into them, the
 * selection handlers set bit groups in them, and WriteAll and change pack REG00–REG02 back into
 * bytes. BindResource must run before any of this, because it creates the ByteStatus objects that
 * every binding and every pack or unpack step uses.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using MITAZO.USB;
using MITAZO;

namespace IxmeLor
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// state of the flags
        /// </summary>
        private bool isMoving = false;
        /// <summary>
        /// start position of moving.
        /// </summary>
        private Point startMovePosition;
        /// <summary>
        /// moving states
        /// </summary>
        private TranslateTransform totalTranslate = new TranslateTransform();
        /// <summary>
        /// tempTranslate is the offset currently shown on every child of bottom while dragging. It
        /// is rebuilt on each mouse move from totalTranslate (the sum of finished drags) plus the
        /// live mouse delta.
        /// </summary>
        private TranslateTransform tempTranslate = new TranslateTransform();
        private ScaleTransform totalScale = new ScaleTransform();

        /// <summary>
        /// timer for polling.
        /// </summary>
        DispatcherTimer mytimer = new DispatcherTimer();
        /// <summary>
        /// mytimer drives periodic read requests from checkBox_en_timer, and mytimer1 drives
        /// watchdog reset requests from Watchdog_Auto_Reset. Both are DispatcherTimers, so their
        /// Tick handlers run on the UI thread and only set flags for MonitorThread.
        /// </summary>
        DispatcherTimer mytimer1 = new DispatcherTimer();
        /// <summary>
        /// change fills slots 0–2 with the packed REG00–REG02 bytes. Slots 3–8 are not written
        /// anywhere in this class.
        /// </summary>
        public int[] REGCHANGE = new int[9]; 

        /// <summary>
        /// monitor thread instance.
        /// </summary>
        private Thread MonitorThead;
        /// <summary>
        /// Every register read and write below goes through this object, and every call passes
        /// pmbus_addr as the device address. It is only used inside actions that MonitorThread
        /// dispatches to the UI thread.
        /// </summary>
        private PMBus pMBus = null;

        /// <summary>
        /// 监视器状态
        /// </summary>
        private MonitorState mstate = new MonitorState();

        /// <summary>
        /// SMbus address
        /// </summary>
        public uint pmbus_addr = (uint)0x4B;

        /// <summary>
        /// register data bind
        /// </summary>
        private ByteStatus[] REG00 = new ByteStatus[8];
        /// <summary>
        /// Each array holds one ByteStatus per register bit, with index 0 the least significant
        /// bit. Controls bind to these objects, so BindResource must create them before any
        /// binding, read, write or import uses them.
        /// </summary>
        private ByteStatus[] REG01 = new ByteStatus[8];
        private ByteStatus[] REG02 = new ByteStatus[8];
        private ByteStatus[] REG03 = new ByteStatus[8];
        private ByteStatus[] REG04 = new ByteStatus[8];

        /// <summary>
        /// flag for monitor thread control.
        /// </summary>
        private bool IsRuning = false;
        /// <summary>
        /// These are request flags. Click handlers and timer ticks set them on the UI thread.
        /// MonitorThread runs the matching action and clears the flag afterwards, serving only one
        /// flag per pass, in the order its else-if chain tests them.
        /// </summary>
        private bool IsReadAll = false; //readall flag
        private bool IsWriteAll = false; //writeall flag
        /// <summary>
        /// Holds the last ReadACK result. The monitor's connection check treats only the value 1 as
        /// the board answering.
        /// </summary>
        private byte IsACK;
        private bool IsConnect = false;
        private bool BtnChargeIs = false;
        private bool BtnTimerIs = false;
        private bool RES_I2C_WDIs = false;
        private bool RES_RSTIs = false;
        private bool button_CopyIs = false;
        private bool button001Is = false;
        private bool button002Is = false;
        private bool buttonIs = false;
        private bool button01Is = false;
        private bool button02Is = false;
        private bool button03Is = false;
        private bool button04Is = false;
        private bool buttonReadAllIs = false;
        private bool buttonWriteAllIs = false;
        public string str = "qqqqqqq";
        private bool WatchdogAutoRset = false;
        private bool sum;
        private int resi;


        /// <summary>
        /// Divisor for the default ICC labels built in BindResource. The value 6 gives labels from
        /// 0.5 A to 2.0 A in steps of 0.1 A.
        /// </summary>
        int resCharge = 6;



        /// <summary>
        /// topMove gates dragging the window in UIElement_OnMouseLeftButtonDown. MenuItem_Click_3
        /// clears it and Back_Click sets it again.
        /// </summary>
        bool bottomMove = false;
        bool topMove = true;
        /// <summary>
        /// In every item list, nID equals the item's position and serves as the SelectedValuePath.
        /// The selection handlers and ReadAll treat SelectedIndex as the raw field value held in
        /// the register bits, so the order of the items must match the field encoding. This list is
        /// the 3-bit field in REG00 bits 7–5.
        /// </summary>
        List<ComboIntegerItem> comboBox_Batt_reg = new List<ComboIntegerItem>()
        {
            new ComboIntegerItem(){nID=0,strValue="8.3V"},
            new ComboIntegerItem(){nID=1,strValue="8.4V"},
            new ComboIntegerItem(){nID=2,strValue="8.5V"},
            new ComboIntegerItem(){nID=3,strValue="8.6V"},
            new ComboIntegerItem(){nID=4,strValue="8.7V"},
            new ComboIntegerItem(){nID=5,strValue="8.8V"},
            new ComboIntegerItem(){nID=6,strValue="8.9V"},
            new ComboIntegerItem(){nID=7,strValue="9.0V"},
        };

        /// <summary>
        /// This list is the 3-bit field in REG00 bits 3–1, with indices 0 to 7.
        /// </summary>
        List<ComboIntegerItem> comboBox_VSYS_REG = new List<ComboIntegerItem>()
        {
            new ComboIntegerItem(){nID=0,strValue="6.0V"},
            new ComboIntegerItem(){nID=1,strValue="6.1V"},
            new ComboIntegerItem(){nID=2,strValue="6.2V"},
            new ComboIntegerItem(){nID=3,strValue="6.3V"},
            new ComboIntegerItem(){nID=4,strValue="6.4V"},
            new ComboIntegerItem(){nID=5,strValue="6.5V"},
            new ComboIntegerItem(){nID=6,strValue="6.6V"},
            new ComboIntegerItem(){nID=7,strValue="6.7V"},
        };
        /// <summary>
        /// Each two-entry list is paired with a single ByteStatus bit through a binding in
        /// BindResource, so its index follows one register bit.
        /// </summary>
        List<ComboIntegerItem> comboBox_V = new List<ComboIntegerItem>()
        {
            new ComboIntegerItem(){nID=0,strValue="80mV"},
            new ComboIntegerItem(){nID=1,strValue="0mV"},
        };
        List<ComboIntegerItem> comboBox_NTC_TYPE = new List<ComboIntegerItem>()
        {
            new ComboIntegerItem(){nID=0,strValue="Standard"},
            new ComboIntegerItem(){nID=1,strValue="JEITA"},
        };
        List<ComboIntegerItem> comboBox_VCBST = new List<ComboIntegerItem>()
        {
            new ComboIntegerItem(){nID=0,strValue="3.5V"},
            new ComboIntegerItem(){nID=1,strValue="3.7V"},
        };

        List<ComboIntegerItem> comboBox_Balance_ThresholdH2L = new List<ComboIntegerItem>()
        {
            new ComboIntegerItem(){nID=0,strValue="50mV"},
            new ComboIntegerItem(){nID=1,strValue="70mV"},
        };
        List<ComboIntegerItem> comboBox_Balance_ThresholdL2H = new List<ComboIntegerItem>()
        {
            new ComboIntegerItem(){nID=0,strValue="50mV"},
            new ComboIntegerItem(){nID=1,strValue="70mV"},
        };
        /// <summary>
        /// This list starts empty and BindResource fills it with 16 entries, because its labels
        /// depend on resCharge. R_SE_KeyDown swaps in a new list as the ItemsSource instead of
        /// changing this one.
        /// </summary>
        List<ComboIntegerItem> comboBox_Ichg = new List<ComboIntegerItem>();
        private List<ComboIntegerItem> comboBox_FSW = new List<ComboIntegerItem>()
        {
            new ComboIntegerItem(){nID=0,strValue="600kHz"},
            new ComboIntegerItem(){nID=1,strValue="1200kHz"},
        };
        /// <summary>
        /// This list is the 2-bit field in REG02 bits 5–4, with indices 0 to 3.
        /// </summary>
        private List<ComboIntegerItem> comboBox_WD_TIMER = new List<ComboIntegerItem>()
        {
             new ComboIntegerItem(){nID=0,strValue="Disable timer"},
             new ComboIntegerItem(){nID=1,strValue="40s"},
             new ComboIntegerItem(){nID=2,strValue="80s"},
             new ComboIntegerItem(){nID=3,strValue="160s"},
        };
        /// <summary>
        /// This list is the 2-bit field in REG02 bits 2–1. Entries follow the register code, so
        /// index 3 is "12 hrs" even though it comes after "20 hrs" in the list.
        /// </summary>
        private List<ComboIntegerItem> comboBox_CHG_TMR = new List<ComboIntegerItem>()
        {
             new ComboIntegerItem(){nID=0,strValue="Disable"},
             new ComboIntegerItem(){nID=1,strValue="8 hrs"},
             new ComboIntegerItem(){nID=2,strValue="20 hrs"},
             new ComboIntegerItem(){nID=3,strValue="12 hrs"},
        };

        
        /// <summary>
        /// InitializeComponent must run first because every named control used below is created by
        /// it. The monitor thread starts last, after pMBus is set and BindResource has built the
        /// REG arrays its dispatched actions use.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            // The monitor thread's first pass calls CheckUSBStatus and ReadACK on this object
            // straight away, so it has to be assigned before the thread starts.
            pMBus = MITAZO.GALVEREX.PMBus;
            // Both status labels take their text from mstate, which the monitor's dispatched
            // connection check rewrites on every pass.
            MessageLabel1.DataContext = mstate;
            MessageLabel2.DataContext = mstate;
            // This is the starting value for bottom's Visibility binding, which BindResource sets
            // up through SetupCvsVisibilityConverter.
            mstate.IsbottomCvsOpen = true;

            // define info to the indicator.
            mstate.strMsg = "";
            mstate.strMsg1 = "";


            BindResource();
            bottom.Focusable = true;

            // define the thread for monitor.
            MonitorThead = new Thread(new ParameterizedThreadStart(MonitorThread));
            // A background thread does not keep the process alive, so App.Current.Shutdown ends it
            // even though nothing clears IsRuning.
            MonitorThead.IsBackground = true;
            // The loop tests IsRuning at the top of each pass, so it must already be true when
            // Start runs, or the thread would return at once.
            IsRuning = true;
            // start the monitor thread.
            MonitorThead.Start();
            
        }

        /// <summary>
        /// window data bind.
        /// </summary>
        private void BindResource()
        {
            

            //load const value and setdefault;
            byte[,] valueReg = new byte[8, 8];
            // REG00 starts with bits 5, 4 and 3 set. If WriteAll runs before any read, import or
            // edit, this packs to 0x38 (56).
            for (int i = 0; i < 8; i++)
            { REG00[i] = new ByteStatus() { IsBit = false }; }
            //defalut value setting for REG00.
            REG00[5].IsBit = true;
            REG00[4].IsBit = true;
            REG00[3].IsBit = true;


            // REG01 starts with bits 7, 3, 2, 1 and 0 set, which packs to 0x8F (143).
            for (int i = 0; i < 8; i++)
            { REG01[i] = new ByteStatus() { IsBit = false }; }
            //defalut value setting for REG01.
            REG01[7].IsBit = true;
            REG01[3].IsBit = true;
            REG01[2].IsBit = true;
            REG01[1].IsBit = true;
            REG01[0].IsBit = true;

            // REG02 starts with bits 7, 4, 2 and 0 set, which packs to 0x95 (149).
            for (int i = 0; i < 8; i++)
            { REG02[i] = new ByteStatus() { IsBit = false }; }
            //defalut value setting for REG02
            REG02[7].IsBit = true;
            REG02[4].IsBit = true;
            REG02[2].IsBit = true;
            REG02[0].IsBit = true;

            // REG03 and REG04 start with all bits clear. They only feed the indicator buttons and
            // status texts and are never packed or written to the device.
            for (int i = 0; i < 8; i++)
            { REG03[i] = new ByteStatus() { IsBit = false }; }

            for (int i = 0; i < 8; i++)
            { REG04[i] = new ByteStatus() { IsBit = false }; }

            // Each label is i·step + 3/r, where step = (12/r − 3/r)/15 and r = resCharge. For r =
            // 6 the step is 1.5/15 = 0.1, so i = 0 gives 0.5 A and i = 15 gives 2.0 A. The double
            // is formatted with the current culture, and floating-point error can show in the
            // text.
            for(int i=0;i<16;i++)
            {
                comboBox_Ichg.Add(new ComboIntegerItem() { nID = i, strValue = (i * ((12.0 / resCharge - 3.0 / resCharge) / 15.0) + 3.0 / resCharge).ToString() + "A" });
            }

            //combobox data bind
            //battery regulation voltage regulation.
            comboBox_Batt_reg_075.ItemsSource = comboBox_Batt_reg;
            comboBox_Batt_reg_075.DisplayMemberPath = "strValue";
            comboBox_Batt_reg_075.SelectedValuePath = "nID";
            // Index 1 picks the second entry, "8.4V".
            comboBox_Batt_reg_075.SelectedIndex = 1;

            // vsys regulation.
            comboBox_VSYS_REG_031.ItemsSource = comboBox_VSYS_REG;
            comboBox_VSYS_REG_031.DisplayMemberPath = "strValue";
            comboBox_VSYS_REG_031.SelectedValuePath = "nID";
            // SelectedValue matches on nID, so 4 selects "6.4V".
            comboBox_VSYS_REG_031.SelectedValue = 4;

            comboBox_V_000.ItemsSource = comboBox_V;
            comboBox_V_000.DisplayMemberPath = "strValue";
            comboBox_V_000.SelectedValuePath = "nID";
            comboBox_V_000.SelectedValue = 0;
            // Once SetBinding runs, REG00[0] decides the index through intBoolConverter, replacing
            // the SelectedValue set just above. SelectedIndex binds two-way by default, so a
            // user's choice can flow back to the bit as well.
            Binding bing_V_000 = new Binding("IsBit") { Source = REG00[0],Converter = new intBoolConverter() };
            comboBox_V_000.SetBinding(ComboBox.SelectedIndexProperty,bing_V_000);

            comboBox_NTC_TYPE_177.ItemsSource = comboBox_NTC_TYPE;
            comboBox_NTC_TYPE_177.DisplayMemberPath = "strValue";
            comboBox_NTC_TYPE_177.SelectedValuePath = "nID";
            comboBox_NTC_TYPE_177.SelectedValue = 0;
            // REG01 bit 7 alone chooses between the two NTC_TYPE entries.
            Binding bing_NTC_TYPE177 = new Binding("IsBit") { Source = REG01[7],Converter = new intBoolConverter() };
            comboBox_NTC_TYPE_177.SetBinding(ComboBox.SelectedIndexProperty, bing_NTC_TYPE177);

            comboBox_VCBST_166.ItemsSource = comboBox_VCBST;
            comboBox_VCBST_166.DisplayMemberPath = "strValue";
            comboBox_VCBST_166.SelectedValuePath = "nID";
            comboBox_VCBST_166.SelectedValue = 0;
            // VCBST and the two balance thresholds below follow REG01 bits 6, 5 and 4 in the same
            // way. ReadAll never sets these one-bit combos directly and relies on the bindings
            // instead.
            Binding bingcomboBox_VCBST_166 = new Binding("IsBit") { Source = REG01[6],Converter = new intBoolConverter() };
            comboBox_VCBST_166.SetBinding(ComboBox.SelectedIndexProperty, bingcomboBox_VCBST_166);
            comboBox_Balance_Threshold_155.ItemsSource = comboBox_Balance_ThresholdH2L;
            comboBox_Balance_Threshold_155.DisplayMemberPath = "strValue";
            comboBox_Balance_Threshold_155.SelectedValuePath = "nID";
            comboBox_Balance_Threshold_155.SelectedValue = 0;
            Binding bing_comboBox_Balance_Threshold_155 = new Binding("IsBit") { Source = REG01[5],Converter = new intBoolConverter() };
            comboBox_Balance_Threshold_155.SetBinding(ComboBox.SelectedIndexProperty, bing_comboBox_Balance_Threshold_155);

            comboBox_Balance_Threshold_144.ItemsSource = comboBox_Balance_ThresholdL2H;
            comboBox_Balance_Threshold_144.DisplayMemberPath = "strValue";
            comboBox_Balance_Threshold_144.SelectedValuePath = "nID";
            comboBox_Balance_Threshold_144.SelectedValue = 0;
            Binding bing_comboBox_Balance_Threshold_144 = new Binding("IsBit") { Source = REG01[4],Converter = new intBoolConverter() };
            comboBox_Balance_Threshold_144.SetBinding(ComboBox.SelectedIndexProperty, bing_comboBox_Balance_Threshold_144);

            comboBox_Ichg_130.ItemsSource = comboBox_Ichg;
            comboBox_Ichg_130.DisplayMemberPath = "strValue";
            comboBox_Ichg_130.SelectedValuePath = "nID";
            // ICC spans four bits (REG01 bits 3–0), so it is not bound. Value 15 selects the last
            // and highest entry. comboBox_Ichg_130_SelectionChanged copies the index into the
            // bits.
            comboBox_Ichg_130.SelectedValue = 15;

            comboBox_FSW_277.ItemsSource = comboBox_FSW;
            comboBox_FSW_277.DisplayMemberPath = "strValue";
            comboBox_FSW_277.SelectedValuePath = "nID";
            comboBox_FSW_277.SelectedValue = 1;
            // FSW follows REG02 bit 7.
            Binding bing_comboBox_FSW_277 = new Binding("IsBit") { Source = REG02[7],Converter = new intBoolConverter() };
            comboBox_FSW_277.SetBinding(ComboBox.SelectedIndexProperty, bing_comboBox_FSW_277);

            comboBox_WD_TIMER_254.ItemsSource = comboBox_WD_TIMER;
            comboBox_WD_TIMER_254.DisplayMemberPath = "strValue";
            comboBox_WD_TIMER_254.SelectedValuePath = "nID";
            // WD_TIMER starts at index 1 ("40s"), and CHG_TMR below starts at index 2 ("20 hrs").
            // Neither is bound, because both are 2-bit fields.
            comboBox_WD_TIMER_254.SelectedValue = 1;

            comboBox_CHG_TMR_210.ItemsSource = comboBox_CHG_TMR;
            comboBox_CHG_TMR_210.DisplayMemberPath = "strValue";
            comboBox_CHG_TMR_210.SelectedValuePath = "nID";
            comboBox_CHG_TMR_210.SelectedValue = 2;


           


            //Function Button data bind

            Binding bing_BtnPPM_STAT_333 = new Binding("IsBit") { Source = REG03[3], Converter = new OnOffButtonConverter(this.FindResource("GreenBackground") as Brush, this.FindResource("GLEDBackground") as Brush) };
            // Each status button's Background follows one REG03 bit through OnOffButtonConverter,
            // which picks one of the two resource brushes from the bit. ReadAll is the only method
            // that updates REG03, so these buttons change only after a read.
            BtnPPM_STAT_333.SetBinding(Button.BackgroundProperty, bing_BtnPPM_STAT_333);
            
            Binding bing_Btnbattery_floating_322 = new Binding("IsBit") { Source = REG03[2], Converter = new OnOffButtonConverter(this.FindResource("GreenBackground") as Brush, this.FindResource("GLEDBackground") as Brush) };
            Btnbattery_floating_322.SetBinding(Button.BackgroundProperty, bing_Btnbattery_floating_322);

            Binding bing_BtnThermal_regulation_311 = new Binding("IsBit") { Source = REG03[1], Converter = new OnOffButtonConverter(this.FindResource("GreenBackground") as Brush, this.FindResource("GLEDBackground") as Brush) };
            BtnThermal_regulation_311.SetBinding(Button.BackgroundProperty, bing_BtnThermal_regulation_311);

            Binding bing_Btnin_VSYSMIN_300 = new Binding("IsBit") { Source = REG03[0], Converter = new OnOffButtonConverter(this.FindResource("GreenBackground") as Brush, this.FindResource("GLEDBackground") as Brush) };
            Btnin_VSYSMIN_300.SetBinding(Button.BackgroundProperty, bing_Btnin_VSYSMIN_300);

            Binding bing_BtnWD_FAULT477 = new Binding("IsBit") { Source = REG04[7], Converter = new OnOffButtonConverter(this.FindResource("RLEDBackground") as Brush, this.FindResource("GLEDBackground") as Brush) };
            // The REG04 indicators for bits 7–3 use RLEDBackground as their first brush instead of
            // GreenBackground. Like REG03, REG04 is refreshed only by ReadAll.
            BtnWD_FAULT477.SetBinding(Button.BackgroundProperty, bing_BtnWD_FAULT477);

            Binding bing_BtnNINPUT_FAULT_466 = new Binding("IsBit") { Source = REG04[6], Converter = new OnOffButtonConverter(this.FindResource("RLEDBackground") as Brush, this.FindResource("GLEDBackground") as Brush) };
            BtnNINPUT_FAULT_466.SetBinding(Button.BackgroundProperty, bing_BtnNINPUT_FAULT_466);

            Binding bing_BtnThm455 = new Binding("IsBit") { Source = REG04[5], Converter = new OnOffButtonConverter(this.FindResource("RLEDBackground") as Brush, this.FindResource("GLEDBackground") as Brush) };
            BtnThm455.SetBinding(Button.BackgroundProperty, bing_BtnThm455);
           
            Binding bing_BtnTIMER_444 = new Binding("IsBit") { Source = REG04[4], Converter = new OnOffButtonConverter(this.FindResource("RLEDBackground") as Brush, this.FindResource("GLEDBackground") as Brush) };
            BtnTIMER_444.SetBinding(Button.BackgroundProperty, bing_BtnTIMER_444);
            
            Binding bing_Btn_BAT_OVP_333 = new Binding("IsBit") { Source = REG04[3], Converter = new OnOffButtonConverter(this.FindResource("RLEDBackground") as Brush, this.FindResource("GLEDBackground") as Brush) };
            Btn_ovp_433.SetBinding(Button.BackgroundProperty, bing_Btn_BAT_OVP_333);

            //enable or disable control button
            Binding bing_BtnCharge_044 = new Binding("IsBit") { Source = REG00[4], Converter = new OnOffButtonConverter(this.FindResource("ENtnBackground") as Brush, this.FindResource("DStnBackground") as Brush) };
            // BtnCharge_044 shows REG00 bit 4 and TMRX2X_200 shows REG02 bit 0. BtnCharge and
            // BtnTimer flip these same cached bits before writing, so the button background
            // changes as soon as the toggle runs.
            BtnCharge_044.SetBinding(Button.BackgroundProperty, bing_BtnCharge_044);

            Binding bing_TMRX2X_200 = new Binding("IsBit") { Source = REG02[0], Converter = new OnOffButtonConverter(this.FindResource("ENtnBackground") as Brush, this.FindResource("DStnBackground") as Brush) };
            TMRX2X_200.SetBinding(Button.BackgroundProperty, bing_TMRX2X_200);

            Binding bing_bottomCvsOpen = new Binding("IsbottomCvsOpen") { Source = mstate, Converter = new SetupCvsVisibilityConverter() };
            // bottom's Visibility follows mstate.IsbottomCvsOpen through
            // SetupCvsVisibilityConverter. MenuItem_Click_3 and Back_Click switch that property.
            bottom.SetBinding(Canvas.VisibilityProperty, bing_bottomCvsOpen);
        }
        /// <summary>
        /// Forces a garbage collection before the base close logic runs. The monitor thread is not
        /// signalled here; as a background thread it ends with the process.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            try
            {
                
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            finally
            {
                GC.Collect();
            }
            base.OnClosed(e);
        }

        #region Control Button On Title Bar
        /// <summary>
        /// Application.Shutdown ends the whole application, so the About, Save and PassWord windows
        /// close along with this one.
        /// </summary>
        private void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            App.Current.Shutdown();
        }

        private void OnMinimizeButtonClick(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {

            // DragMove throws unless the left mouse button is down, so this check comes before
            // every call.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();

            }
        }

        /// <summary>
        /// Runs on the background thread started in the constructor. Each pass does three things:
        /// it dispatches the connection check to the UI thread, serves at most one request flag,
        /// then sleeps 100 ms. Dispatcher.Invoke waits for the action to finish, so each request
        /// completes before its flag is cleared, and all control and pMBus access stays on the UI
        /// thread.
        /// </summary>
        private void MonitorThread(object data)
        {
            try
            {
                lock (this)
                {
                    // The try/catch is outside this loop. Any exception from a dispatched action
                    // ends the loop, and after that no more polling or requests run.
                    while (IsRuning)
                    {
                        this.Dispatcher.Invoke((System.Threading.ThreadStart)(() =>
                        {
                            // ReadACK runs even when the USB check fails. Its value only matters
                            // in the connected branch.
                            IsConnect = pMBus.CheckUSBStatus();
                            IsACK = pMBus.ReadACK(pmbus_addr, 0X00);
                            // There are three outcomes. USB down: both labels say disconnected.
                            // USB up and ACK equal to 1: both say connected. USB up with any other
                            // ACK value: USB connected, board disconnected. Each branch also sets
                            // the two label brushes from fixed colour strings.
                            if (IsConnect)
                            {
                                if (IsACK == 1)
                                {
                                    mstate.strMsg = "USB: Connected";
                                    mstate.strMsg1 = "MP2672 Demo board: Connected";
                                    MessageLabel1.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0DB834"));
                                    MessageLabel2.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0DB834"));
                                }
                                else
                                {
                                    mstate.strMsg = "USB: Connected!";
                                    mstate.strMsg1 = "MP2672 Demo board: Disconnected!";
                                    MessageLabel1.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0DB834"));
                                    MessageLabel2.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFC81414"));
                                }
                            }
                            else
                            {
                                mstate.strMsg = "USB: Disconnected!";
                                mstate.strMsg1 = "MP2672 Demo board: Disconnected!";
                                MessageLabel1.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFC81414"));
                                MessageLabel2.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFC81414"));
                            }

                        }));

                        // The else-if chain serves one request per pass in this order. A flag
                        // further down waits while any earlier flag is set. For example, with
                        // IsReadAll and IsWriteAll both set, the first pass reads and the write
                        // runs on the next pass, at least 100 ms later.
                        if (IsReadAll)
                        {
                            this.Dispatcher.Invoke((System.Threading.ThreadStart)(() =>
                            {
                                ReadAll(); //通过ReadAll，目的更新UI界面

                            }));
                            IsReadAll = false;
                        }
                        else if (IsWriteAll)
                        {
                            this.Dispatcher.Invoke((System.Threading.ThreadStart)(() =>
                            {
                                WriteAll();
                            }));
                            IsWriteAll = false;
                        }
                        else if (BtnChargeIs)
                        {
                            this.Dispatcher.Invoke((System.Threading.ThreadStart)(() =>
                            {
                                BtnCharge();
                            }));
                            BtnChargeIs = false;
                        }
                        else if (BtnTimerIs)
                        {
                            this.Dispatcher.Invoke((System.Threading.ThreadStart)(() =>
                            {
                                BtnTimer();
                            }));
                            BtnTimerIs = false;
                        }
                        else if (RES_I2C_WDIs)
                        {
                            this.Dispatcher.Invoke((System.Threading.ThreadStart)(() =>
                            {
                                RES_I2C_WD();
                            }));
                            RES_I2C_WDIs = false;
                        }
                        else if (RES_RSTIs)
                        {
                            this.Dispatcher.Invoke((System.Threading.ThreadStart)(() =>
                            {
                                RES_RST();
                            }));
                            RES_RSTIs = false;
                        }
                        else if (button_CopyIs)
                        {
                            this.Dispatcher.Invoke((System.Threading.ThreadStart)(() =>
                            {
                                button_Copy();
                            }));
                            button_CopyIs = false;
                        }
                        else if (button001Is)
                        {
                            this.Dispatcher.Invoke((System.Threading.ThreadStart)(() =>
                            {
                                button0011();
                            }));
                            button001Is = false;
                        }
                        else if (button002Is)
                        {
                            this.Dispatcher.Invoke((System.Threading.ThreadStart)(() =>
                            {
                                button0021();
                            }));
                            button002Is = false;
                        }
                        else if (buttonIs)
                        {
                            this.Dispatcher.Invoke((System.Threading.ThreadStart)(() => //通过button00，目的更新Textbox的UI界面
                            {
                                button00();
                            }));
                            buttonIs = false;
                        }
                        else if (button01Is)
                        {
                            this.Dispatcher.Invoke((System.Threading.ThreadStart)(() =>
                            {
                                button011();
                            }));
                            button01Is = false;
                        }
                        else if (button02Is)
                        {
                            this.Dispatcher.Invoke((System.Threading.ThreadStart)(() =>
                            {
                                button021();
                            }));
                            button02Is = false;
                        }
                        else if (button03Is)
                        {
                            this.Dispatcher.Invoke((System.Threading.ThreadStart)(() =>
                            {
                                button031();
                            }));
                            button03Is = false;
                        }
                        else if (button04Is)
                        {
                            this.Dispatcher.Invoke((System.Threading.ThreadStart)(() =>
                            {
                                button041();
                            }));
                            button04Is = false;
                        }
                        else if (buttonReadAllIs)
                        {
                            this.Dispatcher.Invoke((System.Threading.ThreadStart)(() =>
                            {
                                buttonReadAll1();
                            }));
                            buttonReadAllIs = false;
                        }
                        else if (buttonWriteAllIs)
                        {
                            this.Dispatcher.Invoke((System.Threading.ThreadStart)(() =>
                            {
                                buttonWriteAll1();
                            }));
                            buttonWriteAllIs = false;
                        }
                        else if (WatchdogAutoRset)
                        {
                            this.Dispatcher.Invoke((System.Threading.ThreadStart)(() =>
                            {
                                WatchdogAutoReset();
                            }));
                            WatchdogAutoRset = false;
                        }

                        // The sleep comes after the request, so each pass takes 100 ms plus the
                        // time the dispatched actions spend on the UI thread.
                        Thread.Sleep(100);

                    }

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message.ToString());

            }

        }
        #endregion

        /// <summary>
        /// 当在标题栏按住鼠标时,拖动.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UIElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // topMove is false after MenuItem_Click_3 and true again after Back_Click, which
            // switches window dragging from this element off and back on.
            if (topMove)
            {
                if (e.ButtonState == System.Windows.Input.MouseButtonState.Pressed)
                {
                    this.DragMove();
                }
            }
        }
        /// <summary>
        /// Only raises the flag. MonitorThread calls WriteAll on its next pass, roughly 100 ms
        /// later at most, unless higher-priority flags are pending.
        /// </summary>
        private void Write_ALL_Click(object sender, RoutedEventArgs e)
        {
            IsWriteAll = true;
        }

        private void Read_ALL_Click(object sender, RoutedEventArgs e)
        {

            // MonitorThread runs ReadAll on its next pass. IsReadAll comes first in its chain, so
            // no other request can delay it.
            IsReadAll = true;
        }

        /// <summary>
        /// BATT VOLTAGE REGULATION CHANGED.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBox_Batt_reg_075_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            byte bit0;
            byte bit1;
            byte bit2;

            // The index is the 3-bit value held in REG00 bits 7–5, lowest bit in bit 5. For
            // example, index 5 (binary 101, "8.8V") sets REG00[5] and REG00[7] and clears
            // REG00[6], and ReadAll reverses this with (result >> 5) & 7. With no selection the
            // index is -1, whose bits are all ones, so all three bits become true.
            int result = comboBox_Batt_reg_075.SelectedIndex;

            bit0 = (byte)(result & 0x01);
            bit1 = (byte)((result >>1)&0x01);
            bit2 = (byte)((result >> 2) & 0x01);

            REG00[5].IsBit = bit0 == 1;
            REG00[6].IsBit = bit1 == 1;
            REG00[7].IsBit = bit2 == 1;
        }

        private void comboBox_WD_TIMER_254_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            byte bit0;
            byte bit1;

            // The index goes into REG02 bit 4 (low) and bit 5 (high). For example, index 2 ("80s")
            // clears bit 4 and sets bit 5.
            int result = comboBox_WD_TIMER_254.SelectedIndex;

            bit0 = (byte)(result & 0x01);
            bit1 = (byte)((result >>1)&0x01);


            REG02[4].IsBit = bit0 == 1;
            REG02[5].IsBit = bit1 == 1;
        }

        private void comboBox_CHG_TMR_210_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            byte bit0;
            byte bit1;

            // The index goes into REG02 bit 1 (low) and bit 2 (high). Index 3 ("12 hrs") sets both
            // bits.
            int result = comboBox_CHG_TMR_210.SelectedIndex;

            bit0 = (byte)(result & 0x01);
            bit1 = (byte)((result >> 1) & 0x01);


            REG02[1].IsBit = bit0 == 1;
            REG02[2].IsBit = bit1 == 1;

        }

        private void RES_I2C_WD_266_Click(object sender, RoutedEventArgs e)
        {
            RES_I2C_WDIs = true;
        }
        /// <summary>
        /// Reads REG02, sets only bit 6 (0x40) and writes the byte back, so the other bits keep the
        /// device's current values. For example, 0x95 becomes 0xD5. The cached REG02 array is not
        /// updated.
        /// </summary>
        private void RES_I2C_WD()
        {
            
            byte mybyte;
            byte readbyte = pMBus.ReadByte(pmbus_addr, 0X02);
            mybyte = (byte)(readbyte | 0x40);
            pMBus.WriteByte(pmbus_addr, 0X02, mybyte);

        }

        private void RES_RST_233_Click(object sender, RoutedEventArgs e)
        {
            RES_RSTIs = true;
        }
        /// <summary>
        /// The same read-modify-write on REG02, but it sets bit 3 (0x08). For example, 0x95 becomes
        /// 0x9D.
        /// </summary>
        private void RES_RST()
        {
            byte mybyte;
            byte readbyte = pMBus.ReadByte(pmbus_addr, 0X02);
            mybyte = (byte)(readbyte | 0x08);
            pMBus.WriteByte(pmbus_addr, 0X02, mybyte);
            
        }
        /// <summary>
        /// Reads registers 0x00 to 0x04 in order and spreads each byte into its ByteStatus array,
        /// with bit n going to index n. Bound one-bit combos and indicator buttons update through
        /// their bindings. The multi-bit combos are set here from shifted fields, and two status
        /// texts come from REG03 and REG04. For example, REG00 = 0xB8 (1011 1000) gives battery
        /// index 5 and VSYS index 4.
        /// </summary>
        private void ReadAll()
        {
            byte bit0;
            byte bit1;
            byte bit2;
            byte bit3;
            byte bit4;
            byte bit5;
            byte bit6;
            byte bit7;

            int result = pMBus.ReadByte(pmbus_addr, 0x00);
            bit0 = (byte)(result & 0x01);
            bit1 = (byte)((result >> 1) & 0x01);
            bit2 = (byte)((result >> 2) & 0x01);
            bit3 = (byte)((result >> 3) & 0x01);
            bit4 = (byte)((result >> 4) & 0x01);
            bit5 = (byte)((result >> 5) & 0x01);
            bit6 = (byte)((result >> 6) & 0x01);
            bit7 = (byte)((result >> 7) & 0x01);
            REG00[0].IsBit = (bit0 == 1);
            REG00[1].IsBit = (bit1 == 1);
            REG00[2].IsBit = (bit2 == 1);
            REG00[3].IsBit = (bit3 == 1);
            REG00[4].IsBit = (bit4 == 1);
            REG00[5].IsBit = (bit5 == 1);
            REG00[6].IsBit = (bit6 == 1);
            REG00[7].IsBit = (bit7 == 1);

            int nIndex = (result>>5)&0x07;
            comboBox_Batt_reg_075.SelectedIndex = nIndex;
            nIndex = (result >> 1) & 0x7;
            comboBox_VSYS_REG_031.SelectedIndex = nIndex;

            result = pMBus.ReadByte(pmbus_addr, 0x01);
            bit0 = (byte)(result & 0x01);
            bit1 = (byte)((result >> 1) & 0x01);
            bit2 = (byte)((result >> 2) & 0x01);
            bit3 = (byte)((result >> 3) & 0x01);
            bit4 = (byte)((result >> 4) & 0x01);
            bit5 = (byte)((result >> 5) & 0x01);
            bit6 = (byte)((result >> 6) & 0x01);
            bit7 = (byte)((result >> 7) & 0x01);
            REG01[0].IsBit = (bit0 == 1);
            REG01[1].IsBit = (bit1 == 1);
            REG01[2].IsBit = (bit2 == 1);
            REG01[3].IsBit = (bit3 == 1);
            REG01[4].IsBit = (bit4 == 1);
            REG01[5].IsBit = (bit5 == 1);
            REG01[6].IsBit = (bit6 == 1);
            REG01[7].IsBit = (bit7 == 1);

            // The low nibble of REG01 is the ICC index, 0–15, which matches the 16 label entries.
            nIndex = (result) & 0x0F;
            comboBox_Ichg_130.SelectedIndex = nIndex;

            result = pMBus.ReadByte(pmbus_addr, 0x02);
            bit0 = (byte)(result & 0x01);
            bit1 = (byte)((result >> 1) & 0x01);
            bit2 = (byte)((result >> 2) & 0x01);
            bit3 = (byte)((result >> 3) & 0x01);
            bit4 = (byte)((result >> 4) & 0x01);
            bit5 = (byte)((result >> 5) & 0x01);
            bit6 = (byte)((result >> 6) & 0x01);
            bit7 = (byte)((result >> 7) & 0x01);
            REG02[0].IsBit = (bit0 == 1);
            REG02[1].IsBit = (bit1 == 1);
            REG02[2].IsBit = (bit2 == 1);
            REG02[3].IsBit = (bit3 == 1);
            REG02[4].IsBit = (bit4 == 1);
            REG02[5].IsBit = (bit5 == 1);
            REG02[6].IsBit = (bit6 == 1);
            REG02[7].IsBit = (bit7 == 1);

    
            // WD_TIMER comes from bits 5–4 and CHG_TMR from bits 2–1, the same fields their
            // selection handlers write.
            nIndex = (result >> 4) & 0x3;
            comboBox_WD_TIMER_254.SelectedIndex = nIndex;
            nIndex = (result >>1) & 0x03;

            comboBox_CHG_TMR_210.SelectedIndex = nIndex;

            result = pMBus.ReadByte(pmbus_addr, 0x03);
            bit0 = (byte)(result & 0x01);
            bit1 = (byte)((result >> 1) & 0x01);
            bit2 = (byte)((result >> 2) & 0x01);
            bit3 = (byte)((result >> 3) & 0x01);
            bit4 = (byte)((result >> 4) & 0x01);
            bit5 = (byte)((result >> 5) & 0x01);
            bit6 = (byte)((result >> 6) & 0x01);
            bit7 = (byte)((result >> 7) & 0x01);
            REG03[0].IsBit = (bit0 == 1);
            REG03[1].IsBit = (bit1 == 1);
            REG03[2].IsBit = (bit2 == 1);
            REG03[3].IsBit = (bit3 == 1);
            REG03[4].IsBit = (bit4 == 1);
            REG03[5].IsBit = (bit5 == 1);
            REG03[6].IsBit = (bit6 == 1);
            REG03[7].IsBit = (bit7 == 1);
            // Bits 5–4 of REG03 give four codes, and every code has a text, so chip_stat_354 is
            // rewritten on every read.
            switch ((result >> 4) & 0x03)
            {
            case 0: chip_stat_354.Text = "Not Charging"; break;
            case 1: chip_stat_354.Text = "Ipre Charge"; break;
            case 2: chip_stat_354.Text = "CC or CV Charge"; break;
            case 3: chip_stat_354.Text = "Charge Done"; break;
            }

            result = pMBus.ReadByte(pmbus_addr, 0x04);
            bit0 = (byte)(result & 0x01);
            bit1 = (byte)((result >> 1) & 0x01);
            bit2 = (byte)((result >> 2) & 0x01);
            bit3 = (byte)((result >> 3) & 0x01);
            bit4 = (byte)((result >> 4) & 0x01);
            bit5 = (byte)((result >> 5) & 0x01);
            bit6 = (byte)((result >> 6) & 0x01);
            bit7 = (byte)((result >> 7) & 0x01);
            REG04[0].IsBit = (bit0 == 1);
            REG04[1].IsBit = (bit1 == 1);
            REG04[2].IsBit = (bit2 == 1);
            REG04[3].IsBit = (bit3 == 1);
            REG04[4].IsBit = (bit4 == 1);
            REG04[5].IsBit = (bit5 == 1);
            REG04[6].IsBit = (bit6 == 1);
            REG04[7].IsBit = (bit7 == 1);
            // Bits 2–0 of REG04 give codes 0–7, but only 0–4 have a text. Codes 5, 6 and 7 leave
            // NTC_FAULT_420 showing its previous text.
            switch (result & 0x07)
            {

            case 0: NTC_FAULT_420.Text = "Normal"; break;
            case 1: NTC_FAULT_420.Text = "NTC cold"; break;
            case 2: NTC_FAULT_420.Text = "NTC cool"; break;
            case 3: NTC_FAULT_420.Text = "NTC warm"; break;
            case 4: NTC_FAULT_420.Text = "NTC hot"; break;
            }
        }

        /// <summary>
        /// Packs REG00–REG02 back into bytes, bit n of each array into bit n of the byte, and
        /// writes them to 0x00, 0x01 and 0x02 in that order. REG03 and REG04 are never written.
        /// Each write replaces the whole byte, so the cached bits decide every bit of the three
        /// registers. With the starting bits from BindResource, the writes are 56, 143 and 149.
        /// </summary>
        private void WriteAll()
        {
            byte bit0;
            byte bit1;
            byte bit2;
            byte bit3;
            byte bit4;
            byte bit5;
            byte bit6;
            byte bit7;
            int result = 0;



            bit0 =(byte)( REG00[0].IsBit ? 1 : 0);
            bit1 =(byte)( REG00[1].IsBit ? 1 : 0);
            bit2 =(byte)( REG00[2].IsBit ? 1 : 0);
            bit3 =(byte)( REG00[3].IsBit ? 1 : 0);
            bit4 = (byte)(REG00[4].IsBit ? 1 : 0);
            bit5 = (byte)(REG00[5].IsBit ? 1 : 0);
            bit6 = (byte)(REG00[6].IsBit ? 1 : 0);
            bit7 = (byte)(REG00[7].IsBit ? 1 : 0);

            // Each term sits in its own bit, so the sum equals a bitwise OR and is at most 255,
            // and the byte cast loses nothing.
            result = bit0 + (bit1 << 1) + (bit2 << 2) + (bit3 << 3) + (bit4 << 4) + (bit5 << 5) + (bit6 << 6) + (bit7 << 7);
            pMBus.WriteByte(pmbus_addr, 0x00, (byte)result);


            bit0 = (byte)(REG01[0].IsBit ? 1 : 0);
            bit1 = (byte)(REG01[1].IsBit ? 1 : 0);
            bit2 = (byte)(REG01[2].IsBit ? 1 : 0);
            bit3 = (byte)(REG01[3].IsBit ? 1 : 0);
            bit4 = (byte)(REG01[4].IsBit ? 1 : 0);
            bit5 = (byte)(REG01[5].IsBit ? 1 : 0);
            bit6 = (byte)(REG01[6].IsBit ? 1 : 0);
            bit7 = (byte)(REG01[7].IsBit ? 1 : 0);

            result = bit0 + (bit1 << 1) + (bit2 << 2) + (bit3 << 3) + (bit4 << 4) + (bit5 << 5) + (bit6 << 6) + (bit7 << 7);
            pMBus.WriteByte(pmbus_addr, 0x01, (byte)result);


            bit0 = (byte)(REG02[0].IsBit ? 1 : 0);
            bit1 = (byte)(REG02[1].IsBit ? 1 : 0);
            bit2 = (byte)(REG02[2].IsBit ? 1 : 0);
            bit3 = (byte)(REG02[3].IsBit ? 1 : 0);
            bit4 = (byte)(REG02[4].IsBit ? 1 : 0);
            bit5 = (byte)(REG02[5].IsBit ? 1 : 0);
            bit6 = (byte)(REG02[6].IsBit ? 1 : 0);
            bit7 = (byte)(REG02[7].IsBit ? 1 : 0);

            result = bit0 + (bit1 << 1) + (bit2 << 2) + (bit3 << 3) + (bit4 << 4) + (bit5 << 5) + (bit6 << 6) + (bit7 << 7);
            pMBus.WriteByte(pmbus_addr, 0x02, (byte)result);


        }

        /// <summary>
        /// The interval is the comboBox_time index plus one second, so index 0 gives 1 s. Removing
        /// the handler before adding it keeps exactly one Tick subscription however often the box
        /// is clicked; removing a handler that is not attached does nothing. A new interval only
        /// takes effect when this handler runs again.
        /// </summary>
        private void checkBox_Click(object sender, RoutedEventArgs e)
        {
            //获取下拉显示的值
           int  textDate = comboBox_time.SelectedIndex + 1;
           mytimer.Interval = TimeSpan.FromSeconds(textDate);
           mytimer.Tick -= new EventHandler(time_tick2);
           mytimer.Tick += new EventHandler(time_tick2);
           if (checkBox_en_timer.IsChecked == true)
           {

               mytimer.Start();
           }
           else
           {

               mytimer.Stop();
           }

        }
        /// <summary>
        /// Runs on the UI thread as a DispatcherTimer tick. It only requests a read, which
        /// MonitorThread performs on a later pass.
        /// </summary>
        private void time_tick2(object sender, EventArgs e)
        {
            IsReadAll = true;
            
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // About opens without blocking this window. Its WindowStartupLocation is copied from
            // this window's own setting, not worked out from this window's position.
            About about = new About();
            about.WindowStartupLocation = WindowStartupLocation;
            about.Show();
        }

        private void MenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            App.Current.Shutdown();
        }

        private void MenuItem_Click_2(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Each call switches between the view OTPView turns on and the normal view; sum starts
        /// false, so the first call turns it on. That view leaves enabled exactly the nine combos
        /// that OTP reports. It disables the charge and timer buttons, the reset buttons, the
        /// status indicators, both timers, Rate and R_SE. The second branch enables every control
        /// the first one disabled and gives the listed combos a fixed background brush.
        /// </summary>
        private void OTPView(object sender, RoutedEventArgs e)
        {
            sum = !sum;
            if (sum == true)
            {

                // The menu check mark follows sum, so it always matches which branch ran last.
                OTPVIEW.IsChecked = true;
                comboBox_Batt_reg_075.IsEnabled = true;
                BtnCharge_044.IsEnabled = false;
                comboBox_VSYS_REG_031.IsEnabled = true;
                comboBox_V_000.IsEnabled = false;
                comboBox_NTC_TYPE_177.IsEnabled =true;
                comboBox_VCBST_166.IsEnabled = true;
                comboBox_Balance_Threshold_155.IsEnabled = true;
                comboBox_Balance_Threshold_144.IsEnabled = true;
                comboBox_Ichg_130.IsEnabled = true;
                comboBox_FSW_277.IsEnabled = true;
                RES_I2C_WD_266.IsEnabled = false; 
                comboBox_WD_TIMER_254.IsEnabled = true;
                RES_RST_233.IsEnabled = false;
                comboBox_CHG_TMR_210.IsEnabled = false;
                TMRX2X_200.IsEnabled = false;
                chip_stat_354.IsEnabled = false;
                BtnPPM_STAT_333.IsEnabled = false;
                Btnbattery_floating_322.IsEnabled = false;
                BtnThermal_regulation_311.IsEnabled = false;
                Btnin_VSYSMIN_300.IsEnabled = false;
                BtnWD_FAULT477.IsEnabled = false; 
                BtnNINPUT_FAULT_466.IsEnabled = false;
                BtnThm455.IsEnabled = false;
                BtnTIMER_444.IsEnabled = false;
                Btn_ovp_433.IsEnabled = false;
                NTC_FAULT_420.IsEnabled = false;
                checkBox_en_timer.IsEnabled = false;
                comboBox_time.IsEnabled = false;
                Watchdog_Auto_Reset.IsEnabled = false;
                Rate.IsEnabled = false;
                R_SE.IsEnabled = false;
            }
            else
            {
                OTPVIEW.IsChecked = false;
                comboBox_Batt_reg_075.IsEnabled = true;
                comboBox_Batt_reg_075.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFFFF"));
                BtnCharge_044.IsEnabled = true;
                comboBox_VSYS_REG_031.IsEnabled = true;
                comboBox_VSYS_REG_031.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFFFF"));
                comboBox_V_000.IsEnabled = true;
                comboBox_NTC_TYPE_177.IsEnabled = true;
                comboBox_NTC_TYPE_177.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFFFF"));
                comboBox_VCBST_166.IsEnabled = true;
                comboBox_VCBST_166.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFFFF"));
                comboBox_Balance_Threshold_155.IsEnabled = true; 
                comboBox_Balance_Threshold_155.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFFFF"));
                comboBox_Balance_Threshold_144.IsEnabled = true;
                comboBox_Balance_Threshold_144.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFFFF"));
                comboBox_Ichg_130.IsEnabled = true;
                comboBox_Ichg_130.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFFFF"));
                comboBox_FSW_277.IsEnabled = true;
                comboBox_FSW_277.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFFFF"));
                RES_I2C_WD_266.IsEnabled = true;
                comboBox_WD_TIMER_254.IsEnabled = true;
                comboBox_WD_TIMER_254.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFFFF"));
                RES_RST_233.IsEnabled = true;
                comboBox_CHG_TMR_210.IsEnabled = true;
                TMRX2X_200.IsEnabled = true;
                chip_stat_354.IsEnabled = true;
                BtnPPM_STAT_333.IsEnabled = true;
                Btnbattery_floating_322.IsEnabled = true;
                BtnThermal_regulation_311.IsEnabled = true;
                Btnin_VSYSMIN_300.IsEnabled = true;
                BtnWD_FAULT477.IsEnabled = true;
                BtnNINPUT_FAULT_466.IsEnabled = true;
                BtnThm455.IsEnabled = true;
                BtnTIMER_444.IsEnabled = true;
                Btn_ovp_433.IsEnabled = true;
                NTC_FAULT_420.IsEnabled = true;
                checkBox_en_timer.IsEnabled = true;
                comboBox_time.IsEnabled = true;
                Watchdog_Auto_Reset.IsEnabled = true;
                Rate.IsEnabled = true;
                R_SE.IsEnabled = true;
            }
        }

        /// <summary>
        ///  export 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Export(object sender, RoutedEventArgs e)
        {
            // Save gets a reference to this window and opens without blocking it.
            Save about = new Save(this);
            about.WindowStartupLocation = WindowStartupLocation;
            about.Show();
        }
        /// <summary>
        ///  Importt 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Import(object sender, RoutedEventArgs e)
        {
            // Only B[0]–B[2] are filled, one byte per line, and they become REG00–REG02.
            byte[] B = new byte[9];
            string dateline;
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.DefaultExt = ".txt";
            dlg.Filter = "Text documents (.txt)|*.txt";
            // ShowDialog returns false or null when the dialog is cancelled, and both skip the
            // import.
            Nullable<bool> result = dlg.ShowDialog();
            if (result == true)
            {
                // The using declaration on the next line closes the reader at the end of this
                // block, including the early return from the catch.
                string fileName = dlg.FileName;
                using System.IO.StreamReader reader = new System.IO.StreamReader(fileName);

                // The first three lines give REG00, REG01 and REG02 in order. Each line needs at
                // least seven tab-separated fields, and the seventh is parsed as a decimal byte
                // (0–255). A shorter file, a missing field or a non-numeric value shows a message
                // and changes nothing.
                try
                {
                    for (int i = 0; i < 3; i++)
                    {
                        dateline = reader.ReadLine();
                        string[] rocky = new string[7];
                        rocky = dateline.Split('\t');
                        dateline = rocky[6];
                        B[i] = byte.Parse(dateline);
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("Please choose a file saved by Export");
                    return;
                }
              reader.Close();

                byte bit0;
                byte bit1;
                byte bit2;
                byte bit3;
                byte bit4;
                byte bit5;
                byte bit6;
                byte bit7;

                // REG00 is unpacked as in ReadAll. Nothing goes to the device until a write
                // request runs.
                bit0 = (byte)(B[0] & 0x01);
                bit1 = (byte)((B[0] >> 1) & 0x01);
                bit2 = (byte)((B[0] >> 2) & 0x01);
                bit3 = (byte)((B[0] >> 3) & 0x01);
                bit4 = (byte)((B[0] >> 4) & 0x01);
                bit5 = (byte)((B[0] >> 5) & 0x01);
                bit6 = (byte)((B[0] >> 6) & 0x01);
                bit7 = (byte)((B[0] >> 7) & 0x01);
                REG00[0].IsBit = (bit0 == 1);
                REG00[1].IsBit = (bit1 == 1);
                REG00[2].IsBit = (bit2 == 1);
                REG00[3].IsBit = (bit3 == 1);
                REG00[4].IsBit = (bit4 == 1);
                REG00[5].IsBit = (bit5 == 1);
                REG00[6].IsBit = (bit6 == 1);
                REG00[7].IsBit = (bit7 == 1);

                int nIndex = (B[0] >> 5) & 0x07;
                comboBox_Batt_reg_075.SelectedIndex = nIndex;
                nIndex = (B[0] >> 1) & 0x7;
                comboBox_VSYS_REG_031.SelectedIndex = nIndex;

                bit0 = (byte)(B[1] & 0x01);
                bit1 = (byte)((B[1] >> 1) & 0x01);
                bit2 = (byte)((B[1] >> 2) & 0x01);
                bit3 = (byte)((B[1] >> 3) & 0x01);
                bit4 = (byte)((B[1] >> 4) & 0x01);
                bit5 = (byte)((B[1] >> 5) & 0x01);
                bit6 = (byte)((B[1] >> 6) & 0x01);
                bit7 = (byte)((B[1] >> 7) & 0x01);

                REG01[0].IsBit = (bit0 == 1);
                REG01[1].IsBit = (bit1 == 1);
                REG01[2].IsBit = (bit2 == 1);
                REG01[3].IsBit = (bit3 == 1);
                REG01[4].IsBit = (bit4 == 1);
                REG01[5].IsBit = (bit5 == 1);
                REG01[6].IsBit = (bit6 == 1);
                REG01[7].IsBit = (bit7 == 1);

                // REG01 bits 7, 6, 5 and 4 select NTC_TYPE, VCBST and the two balance thresholds,
                // and the low nibble selects ICC. For example, 143 (1000 1111) gives NTC index 1,
                // the other three index 0, and ICC index 15.
                nIndex = (B[1] >> 7) & 0x01;
                comboBox_NTC_TYPE_177.SelectedIndex = nIndex;
                nIndex = (B[1] >> 6) & 0x01;
                comboBox_VCBST_166.SelectedIndex = nIndex;
                nIndex = (B[1] >> 5) & 0x01;
                comboBox_Balance_Threshold_155.SelectedIndex = nIndex;
                nIndex = (B[1] >> 4) & 0x01;
                comboBox_Balance_Threshold_144.SelectedIndex = nIndex;
                nIndex = (B[1]) & 0x0f;
                comboBox_Ichg_130.SelectedIndex = nIndex;

                bit0 = (byte)(B[2] & 0x01);
                bit1 = (byte)((B[2] >> 1) & 0x01);
                bit2 = (byte)((B[2] >> 2) & 0x01);
                bit3 = (byte)((B[2] >> 3) & 0x01);
                bit4 = (byte)((B[2] >> 4) & 0x01);
                bit5 = (byte)((B[2] >> 5) & 0x01);
                bit6 = (byte)((B[2] >> 6) & 0x01);
                bit7 = (byte)((B[2] >> 7) & 0x01);

                REG02[0].IsBit = (bit0 == 1);
                REG02[1].IsBit = (bit1 == 1);
                REG02[2].IsBit = (bit2 == 1);
                REG02[3].IsBit = (bit3 == 1);
                REG02[4].IsBit = (bit4 == 1);
                REG02[5].IsBit = (bit5 == 1);
                REG02[6].IsBit = (bit6 == 1);
                REG02[7].IsBit = (bit7 == 1);

                // For REG02, FSW comes from bit 7, WD_TIMER from bits 5–4 and CHG_TMR from bits
                // 2–1. For example, 149 (1001 0101) gives FSW 1, WD_TIMER 1 and CHG_TMR 2.
                nIndex = (B[2] >> 7) & 0x01;
                comboBox_FSW_277.SelectedIndex = nIndex;
                nIndex = (B[2] >> 4) & 0x03;
                comboBox_WD_TIMER_254.SelectedIndex = nIndex;
                nIndex = (B[2] >> 1) & 0x03;
                comboBox_CHG_TMR_210.SelectedIndex = nIndex;
            }
            

        }

        /// <summary>
        /// PassWord gets a reference to this window, and its password box is cleared before it
        /// opens without blocking this window.
        /// </summary>
        private void ExportForATE(object sender, RoutedEventArgs e)
        {
            PassWord about = new PassWord(this);
            about.WindowStartupLocation = WindowStartupLocation;
            about.password.Text = "";
            about.Show();
        }

        /// <summary>
        /// Packs REG00–REG02 exactly as WriteAll does, but stores the bytes in REGCHANGE[0..2]
        /// instead of writing them, so the current settings can be read without bus traffic.
        /// </summary>
        public void change()
        {
            byte bit0;
            byte bit1;
            byte bit2;
            byte bit3;
            byte bit4;
            byte bit5;
            byte bit6;
            byte bit7;
            int result = 0;



            bit0 = (byte)(REG00[0].IsBit ? 1 : 0);
            bit1 = (byte)(REG00[1].IsBit ? 1 : 0);
            bit2 = (byte)(REG00[2].IsBit ? 1 : 0);
            bit3 = (byte)(REG00[3].IsBit ? 1 : 0);
            bit4 = (byte)(REG00[4].IsBit ? 1 : 0);
            bit5 = (byte)(REG00[5].IsBit ? 1 : 0);
            bit6 = (byte)(REG00[6].IsBit ? 1 : 0);
            bit7 = (byte)(REG00[7].IsBit ? 1 : 0);

            result = bit0 + (bit1 << 1) + (bit2 << 2) + (bit3 << 3) + (bit4 << 4) + (bit5 << 5) + (bit6 << 6) + (bit7 << 7);
            REGCHANGE[0] = result;


            bit0 = (byte)(REG01[0].IsBit ? 1 : 0);
            bit1 = (byte)(REG01[1].IsBit ? 1 : 0);
            bit2 = (byte)(REG01[2].IsBit ? 1 : 0);
            bit3 = (byte)(REG01[3].IsBit ? 1 : 0);
            bit4 = (byte)(REG01[4].IsBit ? 1 : 0);
            bit5 = (byte)(REG01[5].IsBit ? 1 : 0);
            bit6 = (byte)(REG01[6].IsBit ? 1 : 0);
            bit7 = (byte)(REG01[7].IsBit ? 1 : 0);

            result = bit0 + (bit1 << 1) + (bit2 << 2) + (bit3 << 3) + (bit4 << 4) + (bit5 << 5) + (bit6 << 6) + (bit7 << 7);
            REGCHANGE[1] = result;


            bit0 = (byte)(REG02[0].IsBit ? 1 : 0);
            bit1 = (byte)(REG02[1].IsBit ? 1 : 0);
            bit2 = (byte)(REG02[2].IsBit ? 1 : 0);
            bit3 = (byte)(REG02[3].IsBit ? 1 : 0);
            bit4 = (byte)(REG02[4].IsBit ? 1 : 0);
            bit5 = (byte)(REG02[5].IsBit ? 1 : 0);
            bit6 = (byte)(REG02[6].IsBit ? 1 : 0);
            bit7 = (byte)(REG02[7].IsBit ? 1 : 0);

            result = bit0 + (bit1 << 1) + (bit2 << 2) + (bit3 << 3) + (bit4 << 4) + (bit5 << 5) + (bit6 << 6) + (bit7 << 7);
            REGCHANGE[2] = result;

        }



        /// <summary>
        /// A new TransformGroup is built on each call, but every child shares the single
        /// tempTranslate inside it. Every child therefore moves by the same offset, and later
        /// changes to tempTranslate reach all of them.
        /// </summary>
        private void adjustGraph()
        {
            TransformGroup ts = new TransformGroup();
            ts.Children.Add(tempTranslate);
            foreach (UIElement ui in bottom.Children)
            {
                ui.RenderTransform = ts;
            }
        }

        /// <summary>
        /// Sets IsbottomCvsOpen to false, which changes bottom's Visibility through its converter,
        /// and turns off window dragging until Back_Click.
        /// </summary>
        private void MenuItem_Click_3(object sender, RoutedEventArgs e)
        {
            mstate.IsbottomCvsOpen = false;
            bottomMove = true;
            topMove = false;
        }

        /// <summary>
        /// Reading REG00 into textBox00 waits for MonitorThread through buttonIs, like every other
        /// bus action.
        /// </summary>
        private void button_Click(object sender, RoutedEventArgs e)
        {
            buttonIs = true;

        }

        /// <summary>
        /// Shows the byte as eight binary digits. Convert.ToString drops leading zeros, so PadLeft
        /// restores them; for example, 5 shows as 00000101.
        /// </summary>
        private void button00()
        {

            byte readbyte = pMBus.ReadByte(pmbus_addr, 0X00);
            textBox00.Text = Convert.ToString(readbyte, 2).PadLeft(8, '0');
        }

        private void button01_Click(object sender, RoutedEventArgs e)
        {
            button01Is = true;

        }

        /// <summary>
        /// The same as button00, for register 0x01 and textBox01.
        /// </summary>
        private void button011()
        {

            byte readbyte = pMBus.ReadByte(pmbus_addr, 0X01);
            textBox01.Text = Convert.ToString(readbyte, 2).PadLeft(8, '0');
        }

        private void button02_Click(object sender, RoutedEventArgs e)
        {
            button02Is = true;

        }

        /// <summary>
        /// The same as button00, for register 0x02 and textBox02.
        /// </summary>
        private void button021()
        {

            byte readbyte = pMBus.ReadByte(pmbus_addr, 0X02);
            textBox02.Text = Convert.ToString(readbyte, 2).PadLeft(8, '0');
        }

        private void button03_Click(object sender, RoutedEventArgs e)
        {
            button03Is = true;

        }

        /// <summary>
        /// The same as button00, for register 0x03 and textBox03. This box is read-only in the
        /// sense that no write handler uses it.
        /// </summary>
        private void button031()
        {

            byte readbyte = pMBus.ReadByte(pmbus_addr, 0X03);
            textBox03.Text = Convert.ToString(readbyte, 2).PadLeft(8, '0');
        }

        private void button04_Click(object sender, RoutedEventArgs e)
        {
            button04Is = true;

        }

        /// <summary>
        /// The same as button00, for register 0x04 and textBox04. No write handler uses this box
        /// either.
        /// </summary>
        private void button041()
        {

            byte readbyte = pMBus.ReadByte(pmbus_addr, 0X04);
            textBox04.Text = Convert.ToString(readbyte, 2).PadLeft(8, '0');
        }

        private void button_Copy_Click(object sender, RoutedEventArgs e)
        {
            button_CopyIs = true;
        }
        /// <summary>
        /// Parses a register text box's binary string into a byte. Text that is not binary or does
        /// not fit in a byte shows the accepted range and gives false.
        /// </summary>
        private bool TryParseBinary(string text, out byte value)
        {
            // AllowBinarySpecifier accepts only the digits 0 and 1, with no prefix and no
            // surrounding spaces. For example, "00111000" gives 56. "100000000" (256) overflows a
            // byte, and an empty box also fails; both lead to the message.
            if (byte.TryParse(text, NumberStyles.AllowBinarySpecifier, null, out value)) return true;
            MessageBox.Show("Please enter 0 to 11111111");
            return false;
        }

        /// <summary>
        /// The text box must hold a binary string that fits in a byte. Otherwise a message gives
        /// the accepted range and nothing is written.
        /// </summary>
        private void button_Copy()
        {

            string result = textBox00.Text;
            if (!TryParseBinary(result, out byte readbyte)) return;
            // Writes the whole byte to REG00. The REG00 array and its combos are only brought up
            // to date by a later ReadAll.
            pMBus.WriteByte(pmbus_addr, 0X00, readbyte);

        }

        private void button001_Click(object sender, RoutedEventArgs e)
        {
            button001Is = true;
        }

        private void button0011()
        {

            string result = textBox01.Text;
            if (!TryParseBinary(result, out byte readbyte)) return;
            // The same as button_Copy, for textBox01 and register 0x01.
            pMBus.WriteByte(pmbus_addr, 0X01, readbyte);
        }

        private void button002_Click(object sender, RoutedEventArgs e)
        {
            button002Is = true;
        }

        private void button0021()
        {

            string result = textBox02.Text;
            if (!TryParseBinary(result, out byte readbyte)) return;
            // The same as button_Copy, for textBox02 and register 0x02.
            pMBus.WriteByte(pmbus_addr, 0X02, readbyte);
        }


        private void bottom_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Positions are measured relative to the canvas itself, which is never transformed, so
            // they stay comparable while its children move.
            startMovePosition = e.GetPosition((Canvas)sender);
            isMoving = true;
        }

        private void bottom_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Folds the finished drag into totalTranslate. For example, a total of (10, 0), a
            // press at (50, 50) and a release at (80, 60) give a total of (40, 10).
            isMoving = false;
            Point tempPoint = e.GetPosition((Canvas)sender);
            totalTranslate.X += tempPoint.X - startMovePosition.X;
            totalTranslate.Y += tempPoint.Y - startMovePosition.Y;


        }

        private void bottom_MouseMove(object sender, MouseEventArgs e)
        {
            // While the button is held, every child is shown at totalTranslate plus the live delta
            // from the press point. totalTranslate itself only changes on release.
            if (isMoving == true)
            {
                Point endMovePosition = e.GetPosition((Canvas)sender);
                Point temp = new Point(0, 0);
                temp.X = endMovePosition.X - startMovePosition.X;
                temp.Y = endMovePosition.Y - startMovePosition.Y;
                tempTranslate.X = totalTranslate.X + temp.X;
                tempTranslate.Y = totalTranslate.Y + temp.Y;
                adjustGraph();
            }
        }

        private void buttonWriteAll_Click(object sender, RoutedEventArgs e)
        {
            // MonitorThread runs buttonWriteAll1 on a pass where no earlier flag in its chain is
            // set.
            buttonWriteAllIs = true;
        }

        /// <summary>
        /// Writes text boxes 00–02 to REG00–REG02 in order. A bad value in a later box stops the
        /// writes after the earlier registers have already been written.
        /// </summary>
        private void buttonWriteAll1()
        {
            string result = textBox00.Text;
            if (!TryParseBinary(result, out byte readbyte)) return;
            pMBus.WriteByte(pmbus_addr, 0X00, readbyte);
            result = textBox01.Text;
            if (!TryParseBinary(result, out readbyte)) return;
            pMBus.WriteByte(pmbus_addr, 0X01, readbyte);
            result = textBox02.Text;
            if (!TryParseBinary(result, out readbyte)) return;
            pMBus.WriteByte(pmbus_addr, 0X02, readbyte);
        }

        private void buttonReadAll_Click(object sender, RoutedEventArgs e)
        {
           buttonReadAllIs = true;
        }

        /// <summary>
        /// Reads registers 0x00–0x04 into the five binary text boxes in order. Unlike ReadAll, it
        /// leaves the REG arrays, combos and indicators unchanged.
        /// </summary>
        private void buttonReadAll1()
        {
            byte readbyte = pMBus.ReadByte(pmbus_addr, 0X00);
            textBox00.Text = Convert.ToString(readbyte, 2).PadLeft(8, '0');

            readbyte = pMBus.ReadByte(pmbus_addr, 0X01);
            textBox01.Text = Convert.ToString(readbyte, 2).PadLeft(8, '0');

            readbyte = pMBus.ReadByte(pmbus_addr, 0X02);
            textBox02.Text = Convert.ToString(readbyte, 2).PadLeft(8, '0');

            readbyte = pMBus.ReadByte(pmbus_addr, 0X03);
            textBox03.Text = Convert.ToString(readbyte, 2).PadLeft(8, '0');

            readbyte = pMBus.ReadByte(pmbus_addr, 0X04);
            textBox04.Text = Convert.ToString(readbyte, 2).PadLeft(8, '0');

            readbyte = pMBus.ReadByte(pmbus_addr, 0X05);
        }

        /// <summary>
        /// This handler sets BtnTimerIs, so it requests BtnTimer (REG02 bit 0), not BtnCharge.
        /// </summary>
        private void BtnCharge_200_Click(object sender, RoutedEventArgs e)
        {
            BtnTimerIs = true;
        }

        /// <summary>
        /// Toggles REG02 bit 0. The cached REG02[0] decides whether to set or clear it, and a fresh
        /// read supplies every other bit, so only bit 0 changes on the device. For example, a
        /// cached true and a read of 0x95 write 0x94.
        /// </summary>
        private void BtnTimer()
        {
           
            byte mybyte;
            byte readbyte = pMBus.ReadByte(pmbus_addr, 0X02);
            if (REG02[0].IsBit == true)
            {
                REG02[0].IsBit = false;
                mybyte = (byte)(readbyte & 0xFE);
            }
            else
            {
                REG02[0].IsBit = true;
                mybyte = (byte)(readbyte | 0x01);
            }

            
            pMBus.WriteByte(pmbus_addr, 0X02, mybyte);

        }

        private void Back_Click(object sender, RoutedEventArgs e)
        {
            // Reverses MenuItem_Click_3: the bottom visibility flag returns to true and window
            // dragging is turned back on.
            mstate.IsbottomCvsOpen = true;
            bottomMove = false;
            topMove = true;
        }

        private void comboBox_Ichg_130_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            byte bit0;
            byte bit1;
            byte bit2;
            byte bit3;

            // Index 0–15 goes into REG01 bits 3–0, lowest in bit 0. For example, index 10 (1010)
            // sets bits 1 and 3 and clears bits 0 and 2. REG01 bits 7–4 are left untouched.
            int result = comboBox_Ichg_130.SelectedIndex;
            bit0 = (byte)(result & 0x01);
            bit1 = (byte)((result >> 1) & 0x01);
            bit2 = (byte)((result >> 2) & 0x01);
            bit3 = (byte)((result >> 3) & 0x01);


            REG01[0].IsBit = bit0 == 1;
            REG01[1].IsBit = bit1 == 1;
            REG01[2].IsBit = bit2 == 1;
            REG01[3].IsBit = bit3 == 1;
        }

        private void R_SE_KeyDown(object sender, KeyEventArgs e)
        {
            // Only the Enter key rebuilds the ICC labels. Other keys pass through to the text box.
            if (e.Key == Key.Return)
            {
                double R;
                // R is parsed in the current culture and accepted only from 6 to 24 inclusive. An
                // out-of-range or non-numeric value shows the range and changes nothing.
                if(!double.TryParse(R_SE.Text, out R) || R > 24 || R < 6)
                {
                    MessageBox.Show("Please enter 6 to 24");
                    return;
                }
                // This local list hides the comboBox_Ichg field, which keeps the labels built from
                // resCharge.
                List<ComboIntegerItem> comboBox_Ichg = new List<ComboIntegerItem>();
                for(int i=0;i< 16;i++)
                {
                    // The step and the base are each rounded to 3 decimals before use. R = 12
                    // gives a step of 0.05 and a base of 0.25, so the labels run from 0.25 A to
                    // 1.0 A. R = 24 gives 0.025 and 0.125, so the labels run up to 0.5 A.
                    comboBox_Ichg.Add(new ComboIntegerItem() { nID = i, strValue = (i * Math.Round((12.0 / R - 3.0 / R) / 15.0, 3) + Math.Round(3.0 / R, 3)).ToString() + "A" });
                }


                //combobox데이터바인딩
                comboBox_Ichg_130.ItemsSource = comboBox_Ichg;
                comboBox_Ichg_130.DisplayMemberPath = "strValue";
                // SelectedValuePath is still nID from BindResource, so 15 selects the last entry
                // of the new list.
                comboBox_Ichg_130.SelectedValue = 15;
            }
        }

        private void comboBox_VSYS_REG_031_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            byte bit0;
            byte bit1;
            byte bit2;

            // The index goes into REG00 bit 1 (low) to bit 3 (high). For example, index 4 ("6.4V")
            // sets only bit 3, and ReadAll reads it back with (result >> 1) & 7.
            int result = comboBox_VSYS_REG_031.SelectedIndex;

            bit0 = (byte)(result & 0x01);
            bit1 = (byte)((result >> 1) & 0x01);
            bit2 = (byte)((result >> 2) & 0x01);

            REG00[1].IsBit = bit0 == 1;
            REG00[2].IsBit = bit1 == 1;
            REG00[3].IsBit = bit2 == 1;
        }

        private void Watchdog_Auto_Reset_Click(object sender, RoutedEventArgs e)
        {
            //获取下拉显示的值
            int textDate = Rate.SelectedIndex + 1;
            // Follows the same pattern as checkBox_Click: the Rate index plus one second, a single
            // Tick subscription, and start or stop according to the check state.
            mytimer1.Interval = TimeSpan.FromSeconds(textDate);
            mytimer1.Tick -= new EventHandler(time_tick1);
            mytimer1.Tick += new EventHandler(time_tick1);
            if (Watchdog_Auto_Reset.IsChecked == true)
            {

                mytimer1.Start();
            }
            else
            {

                mytimer1.Stop();
            }

        }
        private void time_tick1(object sender, EventArgs e)
        {
                // Requests WatchdogAutoReset, the last flag in MonitorThread's chain, so it is
                // served only on a pass where no other request is pending.
                WatchdogAutoRset = true;
                                

        }
        /// <summary>
        /// The same read-modify-write as RES_I2C_WD: it sets bit 6 of REG02 and keeps the device's
        /// other bits.
        /// </summary>
        private void WatchdogAutoReset()
        {
            byte mybyte;
            byte readbyte = pMBus.ReadByte(pmbus_addr, 0X02);
            mybyte = (byte)(readbyte | 0x40);
            pMBus.WriteByte(pmbus_addr, 0X02, mybyte);
        }

        private void BtnCharge_044_Click(object sender, RoutedEventArgs e)
        {
            BtnChargeIs = true;
        }

        /// <summary>
        /// Toggles REG00 bit 4 the same way BtnTimer toggles REG02 bit 0: the cached REG00[4]
        /// decides set or clear, and a fresh read supplies the other bits. For example, a cached
        /// true and a read of 0x38 write 0x28.
        /// </summary>
        private void BtnCharge()
        {
            byte mybyte;
            byte readbyte = pMBus.ReadByte(pmbus_addr, 0X00);
            if (REG00[4].IsBit == true)
            {
                REG00[4].IsBit = false;
                mybyte = (byte)(readbyte & 0xEF);
            }
            else
            {
                REG00[4].IsBit = true;
                mybyte = (byte)(readbyte | 0x10);


            }
            pMBus.WriteByte(pmbus_addr, 0X00, mybyte);


        }

        //OTP信息
        public string s_otp;
        public string s_Other;
        public string s_otp1;

        /// <summary>
        /// Builds three text blocks from the combos' displayed Text, not from the REG arrays. s_otp
        /// lists each field with its register bits, and s_Other is fixed text that ignores the
        /// controls. s_otp1 is a header line followed by one tab-separated row. That row holds nine
        /// values in the same order as the header's first nine column names.
        /// </summary>
        public void OTP()
        {
            s_otp = "**** \r\n";

            s_otp += "**** \r\n";
            string result = comboBox_Batt_reg_075.Text;
            s_otp += "**** REG00[7-5]:VBATT_REG=" + result + "\r\n";

            result = comboBox_VSYS_REG_031.Text;
            s_otp += "**** REG00[3-1]:VBATT_PRE=" + result + "\r\n";

            result = comboBox_NTC_TYPE_177.Text;
            s_otp += "**** REG01[7]:NTC_TYPE=" + result + "\r\n";

            result = comboBox_VCBST_166.Text;
            s_otp += "**** REG01[6]:VCELL_BAL=" + result + "\r\n";

            result = comboBox_Balance_Threshold_155.Text;
            s_otp += "**** REG01[5]:Balance_Threshol_H2L=" + result + "\r\n";

            result = comboBox_Balance_Threshold_144.Text;
            s_otp += "**** REG01[4]:Balance_Threshol_L2H=" + result + "\r\n";

            result = comboBox_Ichg_130.Text;
            s_otp += "**** REG01[3-0]:ICC=" + result + "\r\n";

            result = comboBox_FSW_277.Text;
            s_otp += "**** REG02[7]:FSW=" + result + "\r\n";

            result = comboBox_WD_TIMER_254.Text;
            s_otp += "**** REG02[5-4]:WATCHDOG=" + result + "\r\n";

            s_Other = "**** \r\n";

            s_Other += "**** REG00[4]:Charge Enable\r\n";

            s_Other += "**** REG00[0]:CELL_OVP_HYS=80mV\r\n";

            s_Other += "**** REG02[2-1]:CHG_TMR=20Hrs\r\n";

            s_Other += "**** REG02[0]:Enable the boost\r\n";

            s_Other += "**** \r\n";


            s_otp1 = "*************************************************************************************************************** \r\n";
            s_otp1 +="VBATT_REG\tVSYS_REG\tNTC_TYPE\tVCBST\tBalance_Threshol_H2L\tBalance_Threshol_L2H\tICC\tFSW\tWATCHDOG\tRCHG\tDisable System OVP\tBALANCE_EOC_EN\tThermal Regulation\tAdd CV Pole\r\n";
            
            string A11 = comboBox_Batt_reg_075.Text;
            string A12 = comboBox_VSYS_REG_031.Text;
            string A13 = comboBox_NTC_TYPE_177.Text;
            string A14 = comboBox_VCBST_166.Text;
            string A15 = comboBox_Balance_Threshold_155.Text;
            string A16 = comboBox_Balance_Threshold_144.Text;
            string A17 = comboBox_Ichg_130.Text;
            string A18 = comboBox_FSW_277.Text;
            string A19 = comboBox_WD_TIMER_254.Text;

            s_otp1 += A11 + "\t" + A12 + "\t" + A13 + "\t" + A14 + "\t" + A15 + "\t" + A16 + "\t" + A17 + "\t" + A18 + "\t" + A19;
        }

        /// <summary>
        /// Every combo in BindResource uses nID as its SelectedValuePath and strValue as its
        /// DisplayMemberPath.
        /// </summary>
        public class ComboIntegerItem
        {
            public int nID { get; set; }
            public string strValue { get; set; }
        }

        /// <summary>
        /// Holds one register bit that controls can bind to. Every IsBit assignment raises
        /// PropertyChanged, even when the value does not change, so bound combos and buttons
        /// re-read the bit each time ReadAll, Import or a toggle assigns it.
        /// </summary>
        public class ByteStatus : INotifyPropertyChanged
        {
            private void NotifyPropertyChanged(string info)
            {
                // With no subscribers the event is null, so the check avoids invoking it before
                // any binding is attached.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(info));
                }
            }
            public event PropertyChangedEventHandler PropertyChanged;
            [Description("Bit true")]
            private bool bIsBit = false;
            public bool IsBit
            {
                get { return bIsBit; }
                set
                {
                    if (value != bIsBit) bIsBit = value;
                    NotifyPropertyChanged("IsBit");
                }

            }


        }
    }
}
