/*
 * Formats a run of consecutive lottery numbers as text from a start number and a count.
 */
namespace Models
{
    public static class Lottery
    {
        public static string FormatLotteryNumber(int number, int count)
        {
            if (count < 1)
            {
                count = 0;
            }

            // Counts below 1 give an empty string; number 5 with count 1 gives 5, with count 2
            // gives [5 , 6], and with count 4 gives [5 , ... , 8].
            var result = count switch
            {
                0 => "",
                1 => number.ToString("0"),
                2 => $"[{number.ToString("0")} , {(number + 1).ToString("0")}]",
                _ => $"[{number.ToString("0")} , ... , {(number + count - 1).ToString("0")}]",
            };
            return result;
        }
    }
}
