using Main;
using NorleTia;
using NorleTia.WinSystem;
using Tutorial.Base;
using Tutorial.Script;
using User;

namespace UI.Windows.Match3.Wnd.Disenchant
{
    /// <summary>
    /// Disenchanting all surplus cards of a faction, worth excessOfUnitsCost dust.
    /// </summary>
    public class DisenchantWindowInfo : WindowInfo<DisenchantWindow>
    {
        public DisenchantWindowInfo(int excessOfUnitsCost, UserCollectionInfo collectionInfo)
            : base((M3WindowType)EWindowType.Disenchant)
        {
            this.excessOfUnitsCost = excessOfUnitsCost;
            this.collectionInfo = collectionInfo;
        }

        public int excessOfUnitsCost { get; }
        public UserCollectionInfo collectionInfo { get; }
    }

    /// <summary>
    /// Shows the dust the surplus is worth, with the button that disenchants it.
    /// </summary>
    public class DisenchantWindow : Window<DisenchantWindowInfo>
    {
        private void Awake()
        {
            WindowParts.Button(transform, "close", Close);
            TutorialObject.AddChildren(transform, "disenchantWnd.hint", "disenchantWnd.btn.arrow");
            WindowParts.Label(transform, info.excessOfUnitsCost.ToString());
            TutorialObject.Mark(WindowParts.Button(transform, "disenchant", Disenchant), "disenchantWnd.btn");
        }

        /// <summary>
        /// Disenchants the surplus on the server; the collection is then updated.
        /// </summary>
        public void Disenchant()
        {
            CanDisenchantCard.TriggerDisenchantAllButtonPressed();
            CoroutineHelper.Start(Game.GetModel().communicator.SendMessage("user.units.disenchant", "client.ok",
                null, result => info.collectionInfo.UpdateCollectionInfo(), null, 15));
            Close();
        }
    }
}
