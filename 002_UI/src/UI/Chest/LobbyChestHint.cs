/*
 * Popup hint for a chest, opened from a lobby slot or from the bank. The static Show methods add
 * the prefab under the given parent, pick the content anchor and arrow from the parent's position,
 * play the show sound, then fill the content. In lobby mode, SetUpTimeLeft starts a countdown
 * during which Update recomputes the hard-currency speed-up price every frame. Tap runs the
 * supplied callback, but a paid opening first checks that the player can afford it and otherwise
 * shows a not-enough-gold message that links to the bank.
 */
using System;
using JetBrains.Annotations;
using Model;
using Model.Bank;
using Model.Chest;
using Model.Impl.Chest;
using Tutorial.Script;
using UI.Components;
using UI.Windows.Match3.Wnd.MessageBox;
using UnityEngine;
using Audio;

namespace UI.Chest
{
    public class LobbyChestHint : HintView
    {
        /// <summary>
        /// Serialized pair that maps a hint direction to the anchor the content is moved under.
        /// </summary>
        [Serializable]
        public class HintParentWithDirection
        {
            public HintDirection direction;
            public Transform parentTransform;
        }

        public HintParentWithDirection[] parents;
        public LobbyChestHintContent hintContent;

        public GameObject topArrow;
        public GameObject bottomArrow;

        Action _onTap;
        double _timeLeft;
        IChestPrototype _chest;
        bool _openPay;
        int _timeForOneHardMoney;
        /// <summary>
        /// Starts as the chest's hard buy price and is replaced every frame while the countdown
        /// runs.
        /// </summary>
        int _currentPriceToSpeedUp;

        public class LobbyHintInfo
        {
            public Transform parentTransform;
            public LobbyChestHint instancePrefab;
            public IChestPrototype chest;
            public int arenaNumber;
            public Action onTap;
            public bool openPay;
            public string priceFormatted;
            public CurrencyType currencyType;
        }

        [CanBeNull]
        public static LobbyChestHint ShowFromLobby(LobbyHintInfo info)
        {
            // Returns null when the tutorial suppresses the hint, so callers must check the
            // result.
            if (!ChestTutorial.NeedShowHint(info))
            {
                return null;
            }

            var instance = info.parentTransform.AddChildSimple(info.instancePrefab);
            ChestTutorial.SetupLobbyChestHint(instance);
            // The parent's world position picks the side. For example, a parent below the origin
            // (y < 0) gets a Top direction.
            instance.SetDirection(info.parentTransform.position);
            ShowHint(instance, null, hintShowSoundTag: EAudioEventTag.HintShow);
            // The content is filled after ShowHint, and the countdown can be added afterwards
            // through SetUpTimeLeft.
            instance.SetFromLobby(info);
            return instance;
        }

        public static void ShowFromBank(LobbyHintInfo info)
        {
            var instance = info.parentTransform.AddChildSimple(info.instancePrefab);
            instance.SetDirection(info.parentTransform.position);
            ShowHint(instance, null, hintShowSoundTag: EAudioEventTag.HintShow);
            instance.SetForBank(info);
        }

        void SetDirection(Vector3 dirVector)
        {
            HintDirection dir = GetDirByVector3(dirVector, 0.1f);
            foreach (var parentWithDir in parents)
            {
                if (dir == parentWithDir.direction)
                {
                    // The first matching parent wins. If none matches, the content stays where it
                    // is, but the arrows are still set.
                    hintContent.transform.parent = parentWithDir.parentTransform;
                    hintContent.transform.localPosition = Vector3.zero;
                    break;
                }
            }

            topArrow.SetActive(dir == HintDirection.TopCenter || dir == HintDirection.TopLeft || dir == HintDirection.TopRight);
            bottomArrow.SetActive(dir == HintDirection.BottomCenter || dir == HintDirection.BottomLeft || dir == HintDirection.BottomRight);
        }

        void Set(LobbyHintInfo info)
        {
            _onTap = info.onTap;
            _chest = info.chest;
        }

        void SetFromLobby(LobbyHintInfo info)
        {
            Set(info);

            // No countdown runs unless SetUpTimeLeft is called after showing.
            _timeLeft = 0f;
            _openPay = info.openPay;

            _currentPriceToSpeedUp = _chest.GetPriceBuyHard();

            if (hintContent != null)
            {
                // hintContent is null-checked here but not in SetForBank.
                hintContent.Set(_chest, info.arenaNumber, _openPay ? ButtonMode.OpenNowPay : ButtonMode.OpenFree);
            }
        }

        void SetForBank(LobbyHintInfo info)
        {
            Set(info);

            hintContent.Set(info.chest, info.arenaNumber, ButtonMode.Buy);
            hintContent.UpdateSpeedUpPrice(info.priceFormatted, info.currencyType == CurrencyType.Real);
        }

        public void SetUpTimeLeft(double timeLeft, int timeForOneHardMoney)
        {
            // timeForOneHardMoney is the number of seconds one hard-currency unit buys off the
            // remaining time.
            _timeLeft = timeLeft;
            _timeForOneHardMoney = timeForOneHardMoney;
        }

        void Update()
        {
            if (_timeLeft > 0.0)
            {
                // Example: 125 s left at 60 s per unit gives 2.08, rounded up to 3. When the time
                // reaches 0 the updates stop and the last price stays shown.
                _currentPriceToSpeedUp = Mathf.CeilToInt((float)(_timeLeft / _timeForOneHardMoney));
                hintContent.UpdateSpeedUpPrice(_currentPriceToSpeedUp.ToString());
                _timeLeft -= Time.deltaTime;
            }
        }

        bool CanBuy()
        {
            var profile = Main.Game.GetModel().profileController.profile;
            // While the countdown runs, affordability is the speed-up price against hard money.
            // Otherwise the chest prototype decides.
            if (_timeLeft > 0.0)
                return profile.moneyHard >= _currentPriceToSpeedUp;

            return _chest.CanBuy(profile);
        }

        [UsedImplicitly]
        public void Tap()
        {
            // Free mode fires the callback with no affordability check.
            if (_openPay)
            {
                if (CanBuy())
                    _onTap.Fire();
                else
                {
                    WndMessageBox.ShowLocalized("ET_NO_ENOUGH_GOLD", new[]
                    {
                        new MessageBoxButtonInfo
                        {
                            type = MessageBoxButtonType.CustomGreen,
                            customButtonTitle = "ET_TO_BANK",
                            onPressButton = () => UI.Lobby.LobbyScreen.ScrollToBankStatic()
                        },
                        new MessageBoxButtonInfo
                        {
                            type = MessageBoxButtonType.Close
                        }
                    });
                }
            }
            else
                _onTap.Fire();
        }

        //used for both arrows. "Top" means that arrow is on the top.
        public static HintDirection GetDirByVector3(Vector3 dirVector, float centerEpsilon)
        {
            // Positive x maps to Left. Examples: (0.05, -2) gives TopCenter, (0.5, -2) gives
            // TopLeft, and (-0.5, 3) gives BottomRight. A y of exactly 0 counts as Bottom.
            if (dirVector.y < 0f)
            {
                if (Mathf.Abs(dirVector.x) < centerEpsilon)
                {
                    return HintDirection.TopCenter;
                }
                if (dirVector.x > 0f)
                {
                    return HintDirection.TopLeft;
                }
                return HintDirection.TopRight;
            }
            else
            {
                if (Mathf.Abs(dirVector.x) < centerEpsilon)
                {
                    return HintDirection.BottomCenter;
                }
                if (dirVector.x > 0f)
                {
                    return HintDirection.BottomLeft;
                }
                return HintDirection.BottomRight;
            }
        }

        public enum HintDirection
        {
            TopLeft,
            TopCenter,
            TopRight,
            BottomLeft,
            BottomCenter,
            BottomRight,
        }
    }
}
