/*
 * Extension methods that map TriggerType values to ActionTrigger classes. Create builds a new
 * trigger for a value, and Is tests whether an existing trigger belongs to a value. Both switches
 * list the same seven values, so a new trigger type needs a case in each.
 */
using WelviDor.ControlSystem;
using WelviDor.ActionSystem.Trigger;

namespace WelviDor.ActionSystem
{
    public static class TriggerFactory
    {
        /// <summary>
        /// A value missing from the switch falls back to a plain ActionTrigger rather than
        /// throwing.
        /// </summary>
        public static ActionTrigger Create(this TriggerType type)
        {
            switch (type)
            {
                case TriggerType.SceneStart:
                    return new SceneStartTrigger();
                case TriggerType.Tap:
                    return new TapTrigger();
                case TriggerType.TapOnSelected:
                    return new TapOnSelectedTrigger();
                case TriggerType.Select:
                    return new SelectTrigger();
                case TriggerType.Match:
                    return new MatchTrigger();
                case TriggerType.NotMatch:
                    return new NotMatchTrigger();
                case TriggerType.MatchAll:
                    return new MatchAllTrigger();
            }

            return new ActionTrigger();
        }

        public static bool Is(this ActionTrigger trigger, TriggerType type)
        {
            // Cases use the is operator, so subclasses also match and a null trigger gives false
            // for every listed value.
            switch (type)
            {
                case TriggerType.SceneStart:
                    return trigger is SceneStartTrigger;
                case TriggerType.Tap:
                    return trigger is TapTrigger;
                case TriggerType.TapOnSelected:
                    return trigger is TapOnSelectedTrigger;
                case TriggerType.Select:
                    // Tap and TapOnSelected triggers derive from SelectTrigger, so the exact type
                    // is compared.
                    return trigger?.GetType() == typeof(SelectTrigger);
                case TriggerType.Match:
                    return trigger is MatchTrigger;
                case TriggerType.NotMatch:
                    return trigger is NotMatchTrigger;
                case TriggerType.MatchAll:
                    return trigger is MatchAllTrigger;
            }

            // A value not listed here yields true, so such a type matches any trigger.
            return true;
        }
    }
}
