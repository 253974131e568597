namespace User_Ctrl.FFT_Ctrl_Caculate_V1
{
    /// <summary>
    /// The calculator the draw controls use by default; it has the API and maths of
    /// FFT.NormeDorFFTCaculate.
    /// </summary>
    public class NormeDorFFTCaculate_V1 : FFT.NormeDorFFTCaculate
    {
    }
}
