namespace Model.Impl.Chest
{
    /// <summary>
    /// Parsed from a bonus's "res"; None is what an unknown word gives. A card reward of more than one is ManyCards.
    /// </summary>
    public enum ChestContentTypes
    {
        None,
        Card,
        ManyCards,
    }

    /// <summary>
    /// One reward of an opened chest; Card and isNovelty are set for cards only.
    /// </summary>
    public class ChestContent
    {
        public int Count;
        public ChestContentTypes ChestContentType;
        public bool isNovelty;
        public IUnitInfo Card;
    }
}
