/*
 * Holds the saved settings of an audio control: the constructor sets AudioControl as the control
 * type and turns off useDictionary, and targetId refers to another object by Guid. Copy and
 * ShallowCopy both run the base copy first and then BasicCopy, which copies targetId only when the
 * source is another AudioProperties.
 */
using WelviDor.ControlSystem;
using Newtonsoft.Json;
using System;

namespace WelviDor.Data.Properties
{
    [Serializable]
    public class AudioProperties : ObjectProperties
    {
        [JsonProperty(Order = 20)]
        public Guid targetId;

        public AudioProperties()
        {
            controlType = typeof(AudioControl);
            useDictionary = false;
        }

        public override ControlProperties Clone()
        {
            return this.Clone<AudioProperties>();
        }

        public override ControlProperties ShallowClone()
        {
            return this.ShallowClone<AudioProperties>();
        }

        public override void Copy(ControlProperties src)
        {
            base.Copy(src);
            BasicCopy(src);
        }

        public override void ShallowCopy(ControlProperties src)
        {
            base.ShallowCopy(src);
            BasicCopy(src);
        }

        private void BasicCopy(ControlProperties src)
        {
            // A self-copy or a source of another type leaves targetId as it is, while the base
            // fields have already been copied by then.
            if (this == src) return;
            if (!(src is AudioProperties)) return;

            var copy = src as AudioProperties;
            targetId = copy.targetId;
        }
    }
}
