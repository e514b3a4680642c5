/*
 * Starts the game with the stored game settings after replacing their host with the Host string
 * set on this component.
 */
using Model.Impl;
using UnityEngine;

namespace Components.ChooseServerScene
{
    public class InitModelWithServer : MonoBehaviour
    {
        public string Host;

        public void InitModel()
        {
            GameSettingsInfo settings = GameSettings.GetGameSettings();
            settings.ChangeHost(Host);
            Main.Game.StartGame(settings);
        }
    }
}
