/*
 * Collects UIAction components and builds one sequence from every action whose Type matches the
 * request, played one after another. PlayCardAnimation wraps that sequence with an optional
 * completion action and queues it on an AnimationPlayer, adding the player if it is missing.
 */
using System;
using System.Linq;
using M3.Animations;
using M3.Components;
using UnityEngine;
using UnityEngine.Serialization;

namespace UI.UIActions
{
    [Obsolete("Consider using CardSpellEffectsController")]
    public class CompositionOfUIActions : MonoBehaviour
    {
        [FormerlySerializedAs("animations")] public UIAction[] Animations;

        /// <summary>
        /// Builds the dotted path from the root down, for example "Canvas.Card.Front", for the
        /// warning message.
        /// </summary>
        private static string FullName(Transform root)
        {
            return root.parent == null ? root.gameObject.name : FullName(root.parent) + "." + root.gameObject.name;
        }

        public IAnimation BuildCardAnimation(UIActionType actionType, Action onBeforeAnimation = null, bool waitForEndOfAnim = true)
        {
            var newActions = new AnimationsPlayedOneByOne();
            if (onBeforeAnimation != null)
            {
                // Added first, so the pre-action still runs when the type is NotSet or has no
                // registered action.
                newActions.AppendAction(onBeforeAnimation);
            }

            if (actionType == UIActionType.NotSet)
            {
                return newActions;
            }

            // When no action has this type, a warning is logged and the sequence holds only the
            // optional pre-action.
            if (Animations.All(x => x.Type != actionType))
            {
                NorleTia.Log.Warning("Action not registered: {0} on {1}", actionType, FullName(transform));
                return newActions;
            }

            // Matching actions are added in array order; several with the same type play one after
            // another.
            Animations.Where(x => x.Type == actionType).ForEach(x => newActions.AddAnimation(x.BuildAnimation(waitForEndOfAnim)));

            return newActions;
        }

        public void PlayCardAnimation(UIActionType actionType, Action onComplete = null)
        {
            var player = this.GetOrAddComponent<AnimationPlayer>();
            // The onComplete callback runs once the animations have played.
            var animations = new AnimationsPlayedOneByOne();
            // Always built with waitForEndOfAnim true, so each action's Duration is waited before
            // onComplete.
            animations.AddAnimation(BuildCardAnimation(actionType));
            if (onComplete != null)
            {
                animations.AppendAction(onComplete);
            }
            player.AddAnimation(animations);
        }
    }
}
