/*
 * Checks that AIRecognitionServiceFactory.Create turns each AISettingsEnum value into a
 * recognition service of the expected type, or into null when no service applies.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations.AI;
using Xunit;

namespace PeltaLin.Tests.AI
{
    /// <summary>
    /// Only the type of each returned object is checked, so the test does not depend on how the
    /// services are built; a new engine value needs its own line here.
    /// </summary>
    public class AIRecognitionServiceFactoryTests
    {
        [Fact]
        public void Create_ChoosesTheRecognitionServiceByEngineType()
        {
            // Fresh produce and retail recognise without borders, the plate-like engines with them.
            Assert.IsType<AIRecognitionNoBorderService>(AIRecognitionServiceFactory.Create(AISettingsEnum.AIFreshDllV4));
            Assert.IsType<AIRecognitionNoBorderService>(AIRecognitionServiceFactory.Create(AISettingsEnum.AIRetailDllV4));
            Assert.IsType<AIRecognitionWithBorderService>(AIRecognitionServiceFactory.Create(AISettingsEnum.AIBakingDllV4));
            Assert.IsType<AIRecognitionWithBorderService>(AIRecognitionServiceFactory.Create(AISettingsEnum.AIDishesDllV4));
            Assert.IsType<AIRecognitionWithBorderService>(AIRecognitionServiceFactory.Create(AISettingsEnum.AIPlateDllV4));
            // Older engines and a closed setting have no 4.0 recognition service.
            Assert.Null(AIRecognitionServiceFactory.Create(AISettingsEnum.AIFreshDll));
            Assert.Null(AIRecognitionServiceFactory.Create(AISettingsEnum.Close));
        }
    }
}
