/*
 * A command that does nothing: Run completes at once with no callback, only firing CompleteEvent
 * and clearing itself.
 */
namespace NorleTia.Social {
    public class SNMockCommand : SNBaseCommand {
        public SNMockCommand() {

        }

        public override void Run() {
            CallComplete();
        }

        protected override void OnClear() {
        }

        protected override void OnComplete() {
        }
    }
}
