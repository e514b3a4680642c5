namespace Model.Inventory
{
    /// <summary>
    /// Items the user owns, counted by item id.
    /// </summary>
    public interface IInventory
    {
        int GetItemCount(int itemId);
        bool ContainsItem(int itemId);
    }
}
