/*
 * Maps a ControllableObject on the same object to interactions: reaching its maximum limit starts
 * and reaching its minimum stops, and both handlers can be overridden.
 */
namespace TELVEZO
{
    public class InteractOnControlObjectAction : InteractAction
    {
        protected void Start()
        {
            ControllableObject control = GetComponent<ControllableObject>();

            control.MaxLimitReached += MaxLimitReached;
            control.MinLimitReached += MinLimitReached;
        }

        protected virtual void MaxLimitReached()
        {
            InteractStart(gameObject);
        }

        protected virtual void MinLimitReached()
        {
            InteractStop(gameObject);
        }
    }
}
