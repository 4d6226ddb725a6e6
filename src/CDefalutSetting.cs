namespace DEMOAP2
{
    //defaults of the window's place and size and of the device, replaced by the command line
    public class CDefalutSetting
    {
        public int m_nWidth = 656;
        public int m_nHeight = 352;
        public int m_nLeft = 0;
        public int m_nTop = 0;
        public int m_nVolume = 50;
        //NTSC
        public int m_nVideoStandard = 1;
        //composite
        public int m_nInputSrc = 2;
        public int m_nDevId = 0;
    }
}
