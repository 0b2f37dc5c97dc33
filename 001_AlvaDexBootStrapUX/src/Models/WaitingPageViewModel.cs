/*
 * Holds the shared EngineModel for the waiting page to bind to.
 */
namespace AlvaDex.BootStrap.UX.Models
{
    

    public class WaitingPageViewModel : BindableUI
    {
        public WaitingPageViewModel(EngineModel root)
        {
            this.Model = root;
        }

        public EngineModel Model { get; private set; }
    }
}
