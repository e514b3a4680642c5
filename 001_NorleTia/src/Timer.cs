namespace NorleTia
{
    using UnityEngine;

    /// <summary>
    /// A countdown over the engine's real time; it is up once the given seconds have passed since Start.
    /// </summary>
    public class Timer
    {
        private float _seconds;
        private float _startTime;

        public Timer(float seconds)
        {
            _seconds = seconds;
        }

        public bool timeIsUp
        {
            get { return Time.realtimeSinceStartup - _startTime >= _seconds; }
        }

        public void Reset(float seconds)
        {
            _seconds = seconds;
        }

        public void Start()
        {
            _startTime = Time.realtimeSinceStartup;
        }
    }
}
