/*
 * Names the three actions a chest button may take.
 */
namespace UI.Chest
{
    public enum ButtonMode
    {
        OpenNowPay,
        OpenFree,
        Buy,
    }
}
