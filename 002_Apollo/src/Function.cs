using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Apollo
{
    public static class Function
    {
        /// <summary>
        /// Population standard deviation of the whole list. An empty list throws at Average.
        /// </summary>
        public static double StandardDeviation(this IList<long> values)
        {
            return Math.Sqrt(values.Variance(values.Average()));
        }

        public static double Variance(this IList<long> values)
        {
            return values.Variance(values.Average());
        }

        public static double Variance(this IList<long> values, double mean)
        {
            return values.Variance(mean, 0, values.Count);
        }

        /// <summary>
        /// Sums squared deviations over the range [start, end). The divisor is the element count
        /// when start is 0 and the count minus one otherwise. For {2,4,6}: mean 4 over 0..3 gives
        /// 8/3, and over 1..3 gives 4/1. A zero divisor yields NaN or infinity rather than an
        /// exception.
        /// </summary>
        public static double Variance(this IList<long> values, double mean, int start, int end)
        {
            double variance = 0;

            for (int i = start; i < end; i++)
            {
                variance += Math.Pow((values[i] - mean), 2);
            }

            int n = (end - start);
            if (start > 0)
            {
                n -= 1;
            }
            return variance / n;
        }

        public static async Task Waiter(Func<Task> function, UIElement element)
        {
            await Waiter(function, new[] { element });
        }

        /// <summary>
        /// Shows a loader on each element and disables saving while function runs. The finally
        /// block hides the loaders and re-enables saving even if function throws, and the exception
        /// still propagates. A null array is tolerated.
        /// </summary>
        public static async Task Waiter(Func<Task> function, params UIElement[] elements)
        {
            elements?.ToList().ForEach(e => { e.ShowLoading(); });
            try
            {
                App.GetMainWindow()?.SaveButtonDisable();
                await function();
            }
            finally
            {
                // Errors while hiding loaders are swallowed so SaveButtonEnable always runs.
                try
                {
                    elements?.ToList().ForEach(e => { e.HideLoading(); });
                }
                catch
                {
                }

                App.GetMainWindow()?.SaveButtonEnable();
            }
        }

        public static async Task<T> Waiter<T>(Func<Task<T>> function, UIElement element)
        {
            return await Waiter(function, new[] { element });
        }

        /// <summary>
        /// Same sequence as the Task overload, but passes through function's result.
        /// </summary>
        public static async Task<T> Waiter<T>(Func<Task<T>> function, params UIElement[] elements)
        {
            elements?.ToList().ForEach(e => { e.ShowLoading(); });
            try
            {
                App.GetMainWindow()?.SaveButtonDisable();
                return await function();
            }
            finally
            {
                try
                {
                    elements?.ToList().ForEach(e => { e.HideLoading(); });
                }
                catch
                {
                }

                App.GetMainWindow()?.SaveButtonEnable();
            }
        }
    }
}
