/*
 * Describes a board of flip cards on a grid: the grid Size from Checkerboard, the spacing between
 * cells, the card properties, and the pairs of ids that count as matches. Copy copies size,
 * spacing and matchingPairs and then the card list. ShallowCopy copies the same fields but leaves
 * the card list alone.
 */
using WelviDor.ControlSystem;
using static WelviDor.Object.Checkerboard;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WelviDor.Data.Properties
{
    [Serializable]
    public class MatchingBoardProperties : GameObjectProperties
    {
        [JsonProperty(Order = 30)]
        public Size size;

        [DefaultValue(Default.Vector2.Zero, typeof(Vector2))]
        [JsonProperty(Order = 31)]
        public Vector2 spacing = Vector2.zero;

        [JsonProperty(Order = 32)]
        public List<FlipCardProperties> controls = null;

        [JsonProperty(Order = 33)]
        public List<GuidPair> matchingPairs = null;

        public MatchingBoardProperties()
        {
            controlType = typeof(MatchingBoardControl);
        }

        public override ControlProperties Clone()
        {
            return this.Clone<MatchingBoardProperties>();
        }

        public override ControlProperties ShallowClone()
        {
			return this.ShallowClone<MatchingBoardProperties>();
        }

        public override void Copy(ControlProperties src)
        {
            base.Copy(src);

            // These guards come after base.Copy, so a self-copy or a source of another type still
            // receives the GameObjectProperties fields but none of the board fields.
            if (this == src) return;
            if (!(src is MatchingBoardProperties)) return;

            var copy = src as MatchingBoardProperties;

            BasicCopy(copy);

            // Copy child
            copy.controls.Copy(ref controls, true);
        }

        public override void ShallowCopy(ControlProperties src)
        {
            base.ShallowCopy(src);

            if (this == src) return;
            if (!(src is MatchingBoardProperties)) return;

            var copy = src as MatchingBoardProperties;
            BasicCopy(copy);
        }

        private void BasicCopy(MatchingBoardProperties src)
        {
            size = src.size;
            spacing = src.spacing;

            // matchingPairs lives in BasicCopy, so it is copied by ShallowCopy as well as by Copy;
            // only controls is reserved for Copy.
            src.matchingPairs.Copy(ref matchingPairs, true);
        }
    }
}
