namespace DotaHIT.Helpers
{
    public class DHMATH
    {
        /// <summary>
        /// The number of non-empty subsets of at most k of n items: C(n, 1) + ... + C(n, k).
        /// </summary>
        public static long LC(int n, int k)
        {
            long sum = 0, binomial = 1;
            for (int i = 1; i <= k && i <= n; i++)
            {
                binomial = binomial * (n - i + 1) / i;
                sum += binomial;
            }
            return sum;
        }
    }
}
