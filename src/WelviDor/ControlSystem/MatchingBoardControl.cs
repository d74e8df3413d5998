/*
 * A memory-matching board that owns FlipCardControl cards through its own ControlManager, lays
 * them out with a Checkerboard, and runs a turn state machine. Each turn flips two tapped cards,
 * compares them through the stored matchingPairs list, and raises onMatch, onNotMatch and
 * onMatchAll. Most lifecycle calls (initialize, run, stop, language, layer, property forcing) run
 * the board's base handling and then the same call on every card. A second tap moves progress to
 * Preparing, and the end of that card's flip moves it to Checking. A mismatch flips both cards
 * back and stays in Returning until the second card's flip event arrives. ResetBoard shows all
 * cards face down and clears the turn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using Lean.Touch;
using DG.Tweening;
using WelviDor.ActionSystem.Component;
using WelviDor.ActionSystem.Trigger;
using WelviDor.Data.Properties;
using WelviDor.Object;

namespace WelviDor.ControlSystem
{
    [UnityEngine.RequireComponent(typeof(Checkerboard))]
    public class MatchingBoardControl : GameObjectControl,
        IMatch,
        INotMatch,
        IMatchAll
    {
        /// <summary>
        /// Waiting accepts taps, Preparing waits for the second card's flip, Checking compares the
        /// pair, and Returning waits for the second card to flip back after a mismatch.
        /// </summary>
        private enum Progress
        {
            Waiting,
            Preparing,
            Checking,
            Returning
        }

        public event Action onMatch;
        public event Action onNotMatch;
        public event Action onMatchAll;

        /// <summary>
        /// Looked up once and cached. RequireComponent keeps a Checkerboard on the same object.
        /// </summary>
        private Checkerboard m_checkerboard = null;
        public Checkerboard checkerboard
        {
            get
            {
                if (!m_checkerboard) m_checkerboard = GetComponent<Checkerboard>();
                return m_checkerboard;
            }
        }

        /// <summary>
        /// The cards live in this manager, so the board must forward each lifecycle call to them
        /// itself.
        /// </summary>
        private readonly ControlManager controlManager = new ControlManager();
        /// <summary>
        /// Each GuidPair links the ids of cards that match. Its count is the target matchedCount
        /// must reach to raise onMatchAll.
        /// </summary>
        private readonly List<GuidPair> matchingPairs = new List<GuidPair>();

        public FlipCardControl firstSelected { get; private set; }
        public FlipCardControl secondSelected { get; private set; }

        /// <summary>
        /// Set only between the second card's flip event and MatchingCheck, and cleared at the end
        /// of MatchingCheck.
        /// </summary>
        private GuidPair? pair1 = null;
        private GuidPair? pair2 = null;

        private Progress progress = Progress.Waiting;

        private int matchedCount = 0;


        public MatchingBoardControl() : base()
        {
            Initialize<MatchingBoardProperties>();
        }

        /// <summary>
        /// Makes the board the card's parent and subscribes to its events. Each call adds the
        /// handlers again, so adding the same card twice subscribes it twice.
        /// </summary>
        public void AddControl(FlipCardControl flipCard)
        {
            if (!flipCard) return;
            // registration
            flipCard.parent = this;
            flipCard.onTap += OnTapHandler;
            flipCard.onFlip += OnFlipHandler;
            controlManager.Add(flipCard);
        }

        /// <summary>
        /// Only cards already registered through AddControl can be placed on the board.
        /// </summary>
        public void RelocateOnBoard(FlipCardControl flipCard, Checkerboard.Location location)
        {
            if (!flipCard) return;
            if (!controlManager.Contains(flipCard)) return;

            checkerboard.Add(flipCard.gameObject, location);
        }

        public void Shuffle()
        {
            checkerboard.Shuffle();
        }

        /// <summary>
        /// Wraps each generated piece in a FlipCardControl and gives it a fresh properties copy
        /// with flipOnTap off. This leaves flipping to OnTapHandler, which flips the card only when
        /// the turn allows it.
        /// </summary>
        public void Generate()
        {
            checkerboard.Generate();
            for (int i = 0; i < checkerboard.pieces.Count; i++)
            {
                if (checkerboard.pieces[i])
                {
                    FlipCardControl flipCard = checkerboard.pieces[i].gameObject.TryGetComponent<FlipCardControl>();

                    flipCard.UseIdAsName();
                    FlipCardProperties flipCardProperties = new FlipCardProperties();
                    flipCardProperties.Copy(flipCard.properties);
                    flipCardProperties.flipOnTap = false;
                    flipCard.properties = flipCardProperties;

                    AddControl(flipCard);
                }
            }
        }

        public override void UpdateLanguageList(List<string> languages)
        {
            base.UpdateLanguageList(languages);
            controlManager.UpdateLanguageList(languages);
        }

        public override void ChangeLanguage(string language, string defaultLanguage)
        {
            base.ChangeLanguage(language, defaultLanguage);
            controlManager.ChangeLanguage(language, defaultLanguage);
        }

        public override void ResetInEditMode()
        {
            base.ResetInEditMode();
            controlManager.ForceResetAll();
        }

        public override void ForceSetProperties()
        {
            base.ForceSetProperties();
            controlManager.ForceSetAllProperties();
        }

        public override void DoUpdate()
        {
            base.DoUpdate();
            if (!CanRun()) return;
            controlManager.Update();
        }

        public override void SetLayer(int layer)
        {
            base.SetLayer(layer);
            controlManager.SetLayer(layer);
        }

        /// <summary>
        /// Asks only the cards; the board's own base check is not consulted.
        /// </summary>
        public override bool IsUsingAsset(Guid id)
        {
            return controlManager.IsUsingAsset(id);
        }

        /// <summary>
        /// The board initializes first, then the cards, and ResetBoard runs last so that the cards
        /// exist when they are shown face down.
        /// </summary>
        public override void Initialize(UnityEngine.Camera camera)
        {
            base.Initialize(camera);
            controlManager.InitializeAll(camera);
            ResetBoard();
        }

        public override void Deinitialize()
        {
            base.Deinitialize();
            controlManager.DeinitializeAll();
            ResetBoard();
        }

        public override void Run()
        {
            base.Run();
            controlManager.RunAll();
        }

        public override void Stop()
        {
            base.Stop();
            controlManager.StopAll();
        }

        /// <summary>
        /// Cards are searched before the board's own base deletion.
        /// </summary>
        public override bool Destroy(Guid id)
        {
            if (controlManager.Delete(id)) return true;
            return base.Destroy(id);
        }

        /// <summary>
        /// The base lookup runs first, and the cards are searched only when it finds nothing.
        /// </summary>
        public override System.Object Find(Guid id)
        {
            System.Object controlObject = base.Find(id);
            if (controlObject == null) controlObject = controlManager.Find(id);
            return controlObject;
        }

        public void ResetBoard()
        {
            List<FlipCardControl> flipCards = controlManager.GetMany<FlipCardControl>();
            for (int i = 0; i < flipCards.Count; i++)
            {
                flipCards[i].Show(true);
                flipCards[i].FlipToBackImmediate(false);
            }
            matchedCount = 0;
            // A turn left half done (a card picked, a check under way) is dropped with the board.
            firstSelected = null;
            secondSelected = null;
            pair1 = null;
            pair2 = null;
            progress = Progress.Waiting;
        }

        /// <summary>
        /// Does not call the base, so the board's own collider and renderer are not toggled; only
        /// the cards are shown.
        /// </summary>
        protected override void OnShow()
        {
            controlManager.ShowAll();
        }

        protected override void OnHide()
        {
            controlManager.HideAll();
        }

        /// <summary>
        /// The list is stored as null when there are no pairs; otherwise the existing list is
        /// reused and refilled.
        /// </summary>
        protected override void UpdateProperties()
        {
            base.UpdateProperties();
            MatchingBoardProperties properties = m_data.properties as MatchingBoardProperties;
            properties.size = checkerboard.size;
            properties.spacing = checkerboard.spacing;
            controlManager.CopyTo(properties.controls);
            if (matchingPairs.Count <= 0)
            {
                properties.matchingPairs = null;
            }
            else
            {
                if (properties.matchingPairs == null) properties.matchingPairs = new List<GuidPair>();
                else properties.matchingPairs.Clear();
                properties.matchingPairs.AddRange(matchingPairs);
            }
        }

        public override void SetProperty(ref string key, ref string value)
        {
            base.SetProperty(ref key, ref value);
        }

        /// <summary>
        /// The live list is replaced by a copy, so later edits to the properties list do not reach
        /// the running board.
        /// </summary>
        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            MatchingBoardProperties properties = m_data.properties as MatchingBoardProperties;
            checkerboard.size = properties.size;
            checkerboard.spacing = properties.spacing;
            matchingPairs.Clear();
            if (properties.matchingPairs != null)
                matchingPairs.AddRange(properties.matchingPairs);
        }

        /// <summary>
        /// For example, a tap on A sets firstSelected and flips it while progress stays Waiting. A
        /// second tap on A is ignored. A tap on B sets Preparing and flips B, and further taps are
        /// ignored until progress returns to Waiting.
        /// </summary>
        private void OnTapHandler(FlipCardControl flipCard)
        {
            if (!CanRun()) return;

            if (!flipCard) return;
            if (progress != Progress.Waiting) return;
            if (flipCard == firstSelected || flipCard == secondSelected) return;

            if (!firstSelected)
            {
                firstSelected = flipCard;
                firstSelected.flipCard.Flip();
            }
            else if (!secondSelected)
            {
                progress = Progress.Preparing;
                secondSelected = flipCard;
                secondSelected.flipCard.Flip();
            }
        }

        /// <summary>
        /// Only events from secondSelected move the turn on; flip events from the first card are
        /// ignored.
        /// </summary>
        private void OnFlipHandler(FlipCardControl flipCard)
        {
            // This check comes before the isRunning check, so a mismatch can still finish
            // returning after the actions have stopped.
            if (progress == Progress.Returning
                && flipCard == secondSelected)
            {
                firstSelected = null;
                secondSelected = null;
                progress = Progress.Waiting;
                return;
            }

            if (!actionManager.isRunning) return;

            if (progress == Progress.Preparing
                && flipCard == secondSelected)
            {
                pair1 = GetPair(firstSelected.id);
                pair2 = GetPair(secondSelected.id);
                progress = Progress.Checking;
                MatchingCheck();
            }
        }

        /// <summary>
        /// Linear search that returns the first pair containing the id, or null when the card
        /// belongs to no pair.
        /// </summary>
        private GuidPair? GetPair(Guid key)
        {
            for (int i = 0; i < matchingPairs.Count; i++)
            {
                if (matchingPairs[i].Contains(key)) return matchingPairs[i];
            }
            return null;
        }

        /// <summary>
        /// With pairs (A,B) and (C,D): picking A and B finds the same pair, so matchedCount becomes
        /// 1. Picking A and C finds different pairs, so both cards flip back. Two cards in no pair
        /// both give null and count as a mismatch. With two pairs, onMatchAll follows the second
        /// match.
        /// </summary>
        private void MatchingCheck()
        {
            if (pair1 != null && pair2 != null && pair1 == pair2)
            {
                matchedCount++;
                firstSelected.Hide();
                secondSelected.Hide();
                firstSelected = null;
                secondSelected = null;
                // Progress returns to Waiting before the events fire, so onMatch handlers see a
                // board ready for the next turn.
                progress = Progress.Waiting;
                onMatch?.Invoke();
                if (matchedCount == matchingPairs.Count)
                {
                    onMatchAll?.Invoke();
                }
            }
            else
            {
                firstSelected.flipCard.Flip();
                secondSelected.flipCard.Flip();
                progress = Progress.Returning;
                onNotMatch?.Invoke();
            }
            pair1 = null;
            pair2 = null;
        }
    }
}
