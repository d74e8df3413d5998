/*
 * Trigger contract whose CanRun reports whether it may currently run.
 */
namespace WelviDor.ActionSystem.Trigger
{
    public interface IRunable : ITrigger
    {
        bool CanRun();
    }
}
