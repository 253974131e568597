namespace User_Ctrl.Model
{
    /// <summary>
    /// A complex number with writable parts. It is a value type, so an array of it holds zeros
    /// from the start and its elements can be written in place.
    /// </summary>
    public struct User_Complex
    {
        public double real;
        public double imag;

        public User_Complex(double real, double imag)
        {
            this.real = real;
            this.imag = imag;
        }
    }
}
