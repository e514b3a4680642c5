using System;

namespace M3
{
    /// <summary>
    /// Gem colour of a match-3 field cell; the members come with the match-3 logic.
    /// </summary>
    public enum Colors
    {
    }

    /// <summary>
    /// The match-3 grid of coloured gems.
    /// </summary>
    public class Field
    {
        /// <summary>
        /// How many cells of the whole field hold that colour.
        /// </summary>
        public int GetColorsCount(Colors color)
        {
            throw new NotImplementedException("match-3");
        }
    }

    /// <summary>
    /// The server's authoritative match-3 state, which the driver builds from and compares against.
    /// </summary>
    public interface IMatch3State
    {
        Field field { get; }
    }
}
