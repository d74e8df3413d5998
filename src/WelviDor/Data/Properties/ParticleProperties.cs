/*
 * Marks a particle control. It adds no fields, sets ParticleControl as the control type and turns
 * off useDictionary. It inherits GameObjectProperties' copy methods, whose type test it passes.
 */
using WelviDor.ControlSystem;
namespace WelviDor.Data.Properties
{
    public class ParticleProperties : GameObjectProperties
    {
        public ParticleProperties()
        {
            controlType = typeof(ParticleControl);
            useDictionary = false;
        }

        public override ControlProperties Clone()
        {
            return this.Clone<ParticleProperties>();
        }

        public override ControlProperties ShallowClone()
        {
            return this.ShallowClone<ParticleProperties>();
        }
    }
}
