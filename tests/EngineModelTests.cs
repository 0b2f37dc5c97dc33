/*
 * Runs EngineModel's handling of Burn callbacks without an engine. A do-nothing
 * BootstrapperApplication is wrapped in an EngineModel, and the same object is then called through
 * IBootstrapperApplication, the way Burn would call it. The tests cover source-resolution retries,
 * detection state and cancellation.
 */
using AlvaDex.BootStrap.UX;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Drives EngineModel through the callbacks that Burn makes on the bootstrapper application.
    /// </summary>
    public class EngineModelTests
    {
        private class Application : BootstrapperApplication
        {
            protected override void Run()
            {
            }
        }

        private readonly Application application = new Application();
        private readonly EngineModel model;
        private readonly IBootstrapperApplication burn;

        public EngineModelTests()
        {
            this.model = new EngineModel(this.application);
            // Same instance as application; the interface type reaches the callback members that
            // Burn invokes.
            this.burn = this.application;
        }

        [Fact]
        public void ResolveSourceDownloadsThreeTimesPerPackageThenGivesUp()
        {
            Assert.Equal(Result.Download, this.burn.OnResolveSource("pkg", "payload", "local", "http://localhost/pkg"));
            Assert.Equal(Result.Download, this.burn.OnResolveSource("pkg", "payload", "local", "http://localhost/pkg"));
            Assert.Equal(Result.Download, this.burn.OnResolveSource("other", "payload", "local", "http://localhost/other"));
            // The third Download for pkg; the call for other was counted separately, so the counts
            // are kept per package.
            Assert.Equal(Result.Download, this.burn.OnResolveSource("pkg", "payload", "local", "http://localhost/pkg"));
            Assert.Equal(Result.Ok, this.burn.OnResolveSource("pkg", "payload", "local", "http://localhost/pkg"));
            // With an empty download source the answer is Ok at once.
            Assert.Equal(Result.Ok, this.burn.OnResolveSource("nosource", "payload", "local", ""));

            Assert.Equal(Result.Ok, this.burn.OnApplyBegin());
            // OnApplyBegin clears the counts, so pkg gets Download again.
            Assert.Equal(Result.Download, this.burn.OnResolveSource("pkg", "payload", "local", "http://localhost/pkg"));
        }

        [Fact]
        public void DetectionSetsPresenceAndDowngrade()
        {
            this.burn.OnDetectBegin(true, 1);
            Assert.Equal(DetectionState.Present, this.model.DetectState);
            this.burn.OnDetectBegin(false, 1);
            Assert.Equal(DetectionState.Absent, this.model.DetectState);

            this.burn.OnDetectRelatedBundle("{B}", RelationType.Upgrade, "", true, 0, RelatedOperation.MajorUpgrade);
            Assert.False(this.model.Downgrade);
            // Only a related bundle reported as Downgrade sets Downgrade; a major upgrade leaves
            // it false.
            this.burn.OnDetectRelatedBundle("{B}", RelationType.Upgrade, "", true, 0, RelatedOperation.Downgrade);
            Assert.True(this.model.Downgrade);
        }

        [Fact]
        public void CancelMakesTheEngineCallbacksAnswerCancel()
        {
            Assert.Equal(Result.Ok, this.burn.OnExecutePackageBegin("pkg", true));

            this.model.CancelCommand.Execute(null);

            // After cancel, the execute, detect and progress callbacks all answer Cancel.
            Assert.Equal(Result.Cancel, this.burn.OnExecutePackageBegin("pkg", true));
            Assert.Equal(Result.Cancel, this.burn.OnDetectBegin(false, 1));
            Assert.Equal(Result.Cancel, this.burn.OnProgress(50, 50));
        }
    }
}
