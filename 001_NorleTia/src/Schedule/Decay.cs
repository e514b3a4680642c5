namespace NorleTia.Schedule
{
    using System;

    /// <summary>
    /// Half-life decay: the fraction left is 1 at startTime and halves every halfLife.
    /// </summary>
    public class Decay
    {
        public TimeSpan halfLife { get; set; }

        public DateTime startTime { get; set; }

        public double GetRemainingFraction(DateTime time)
        {
            return Math.Pow(0.5, (time - startTime).TotalMinutes / halfLife.TotalMinutes);
        }
    }
}
