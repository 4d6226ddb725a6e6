/*
 * Shows live video from a capture device in a borderless, always-on-top window and lets Ctrl+Add
 * and Ctrl+Subtract set the device volume from anywhere. The constructor copies the settings,
 * wires the form events and starts the global keyboard hook. On load the form takes its size and
 * position from the settings, then Run(true) opens the device and Play sizes the video to the
 * window and starts it. Closing calls Run(false) to release the device. m_bInitialized and
 * m_nDevInstanceId are the shared device state: video placement is refused until Run(true) has
 * succeeded.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DorteRo.Util;

namespace DEMOAP2
{
    public partial class Form1 : Form
    {
        //Video standard must comply with the input source
        private const int INPUT_COMPOSITE = 2;
        private const int INPUT_SVIDEO = 3;
        private const int NTSC = 1;
        private const int PAL = 16;
        private CDefalutSetting m_DefaultSet = new CDefalutSetting();
        /// <summary>
        /// Set only after InitalizeDeviceAndSource returns an id other than -1, and cleared by
        /// Run(false).
        /// </summary>
        private bool m_bInitialized = false;
        //instance id of device,to identify which device caller is manipulate,in API .dll , used as '-1' first
        private int m_nDevInstanceId = -1;
        # region form message

        private const int WM_CLOSE = 0x0010;
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
        }

        #endregion

        /// <summary>
        /// The hook is created with the form but only listens after StartHook runs in the
        /// constructor.
        /// </summary>
        private GlobalKeyboardHook gkh = new GlobalKeyboardHook( ); 
        private void StartHook()
        {
            // OR-ing Keys.Control into the key code makes the entry Ctrl plus the numeric keypad
            // plus key, not the bare key.
            gkh.HookedKeys.Add(Keys.Add | Keys.Control);
            gkh.HookedKeys.Add(Keys.Subtract | Keys.Control);
            gkh.onKeyDown += new KeyEventHandler(gkh_KeyDown);
            gkh.StartHook();
        }

        private void gkh_KeyDown(object sender, KeyEventArgs e)
        {
            string keyStr = String.Format("[Up] {0}\n", e.KeyData.ToStr());
            InfoTracker.CAVerDebug.Log(keyStr);

            // The test works on the key's text. Ctrl+Add contains "Add" and restores the
            // configured volume, and any other key that reaches here sets the volume to 0.
            if (e.KeyData.ToStr().Contains("Add"))
            {
                APIMethods.SetVolumeValue(m_nDevInstanceId, m_DefaultSet.m_nVolume);
            }
            else
            {
                APIMethods.SetVolumeValue(m_nDevInstanceId, 0);
            }
        }

        public Form1(CDefalutSetting DefaultSetValue)
        {
            // Copying field by field keeps the form's settings apart from later changes to the
            // caller's object.
            m_DefaultSet.m_nWidth = DefaultSetValue.m_nWidth;
            m_DefaultSet.m_nHeight = DefaultSetValue.m_nHeight;
            m_DefaultSet.m_nLeft = DefaultSetValue.m_nLeft;
            m_DefaultSet.m_nTop = DefaultSetValue.m_nTop;
            m_DefaultSet.m_nVolume = DefaultSetValue.m_nVolume;
            m_DefaultSet.m_nVideoStandard = DefaultSetValue.m_nVideoStandard;
            m_DefaultSet.m_nInputSrc = DefaultSetValue.m_nInputSrc;
            m_DefaultSet.m_nDevId = DefaultSetValue.m_nDevId;

            InitializeComponent();

            this.Load += new EventHandler(Form1_Load);
            this.SizeChanged += new EventHandler(Form1_SizeChanged);
            this.FormClosed += new FormClosedEventHandler(Form1_FormClosed);
            StartHook();
        }

        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Run(false) calls UninitalizeDevice with the current id whether or not initialization
            // succeeded.
            Run(false);
            
            this.Dispose();
        }

        private void Form1_SizeChanged(object sender, EventArgs e)
        {
            // Before the device is initialized this call returns -1 and does nothing. That
            // includes the resize at the start of Form1_Load.
            SetVideoWndLocation();
        }

        private void Form1_Load(object sender, EventArgs e)
	    {
            this.Size = new System.Drawing.Size(m_DefaultSet.m_nWidth, m_DefaultSet.m_nHeight);
            this.Location = new System.Drawing.Point(m_DefaultSet.m_nLeft, m_DefaultSet.m_nTop); 

            // If the device fails to open or playback fails to start, the form closes.
            if (Run(true))
            {
                if (!Play())
                {
                    // Closing runs the close handler, which releases the device.
                    this.Close();
                }

            }
            else
            {
                this.Close();
            }
        }

        //
        //run or stop process, uninitalize device once stop run
        //
        private bool Run(bool bRun)
        {
            if (!m_bInitialized)
            {
                // Run(true) on a device that is already initialized skips this block and returns
                // true without opening it again.
                if (bRun)
                {
                    int status = 0;
                    m_nDevInstanceId = APIMethods.InitalizeDeviceAndSource(status, m_DefaultSet.m_nInputSrc, m_DefaultSet.m_nVideoStandard);

                    if (-1 == m_nDevInstanceId)
                    {
                        return false;
                    }
                  
                    m_bInitialized = true;
                    return true;
                }

            }

            if (!bRun)
            {
                APIMethods.UninitalizeDevice(m_nDevInstanceId);
                m_bInitialized = false;
                return true;
            }

            return true;
        }

        private int SetVideoWndLocation()
        {
            if (!m_bInitialized)
            {
                return -1;
            }

            APIMethods.Rect VideoShowRect = new APIMethods.Rect();
            APIMethods.GetWindowRect(this.Handle, out VideoShowRect);
            // The video fills the window from its top-left corner. For example, a window with Left
            // 100 and Right 756 gives a width of 656.
            int ret = APIMethods.SetDisplayPosition(m_nDevInstanceId, this.Handle, 0, 0, (VideoShowRect.Right - VideoShowRect.Left), (VideoShowRect.Bottom - VideoShowRect.Top));
            return ret;
        }

        private bool Play()
        {
            // The video must be placed successfully before StartPlay. Any non-zero result stops
            // playback from starting.
            int ret = SetVideoWndLocation();
            if (ret != 0)
            {
                return false;
            }

            ret = APIMethods.StartPlay(m_nDevInstanceId);
            if (ret != 0)
            {
                return false;
            }
            // The volume is applied only after playback has started.
            APIMethods.SetVolumeValue(m_nDevInstanceId, m_DefaultSet.m_nVolume);

            //after call StartPlay ,resize video show window ,otherwise some problem may arise
            SetVideoWndLocation();

            return true;
        }


   
    }
   

}
