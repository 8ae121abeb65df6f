using System;

namespace Helper
{
    public class epsilon
    {
        /// <summary>
        /// Equal within a tolerance of 1e-9.
        /// </summary>
        public static bool AreEqual(double a, double b)
        {
            return Math.Abs(a - b) < 1e-9;
        }
    }
}
