/*
 * Exercises RegistryService on the Test path: writing and reading back each supported type,
 * existence checks, removing one value or the whole path, defaults for missing values, and the
 * LocalMachine variants.
 */
using Microsoft.Win32;
using System;
using ServicesInfos;
using Xunit;
using static ServicesInfos.RegistryService;

namespace Services.Tests
{
    public class RegistryServiceTests : IDisposable
    {
        /// <summary>
        /// xUnit disposes each test's instance, so the Test path is removed after every test.
        /// </summary>
        public void Dispose()
        {
            RemovePath(PathType.Test);
        }

        [Fact]
        public void SetRegistry_ThenGetRegistry_ReturnsEachType()
        {
            SetRegistry("text", "value", PathType.Test);
            SetRegistry("number", 42, PathType.Test);
            // 1L << 40 is 1099511627776, beyond int range, so it must come back as an unchanged
            // long.
            SetRegistry("big", 1L << 40, PathType.Test);
            SetRegistry("flag", true, PathType.Test);
            SetRegistry("bytes", new byte[] { 1, 2, 3 }, PathType.Test);

            Assert.Equal("value", GetRegistry<string>("text", PathType.Test));
            Assert.Equal(42, GetRegistry<int>("number", PathType.Test));
            Assert.Equal(1L << 40, GetRegistry<long>("big", PathType.Test));
            Assert.True(GetRegistry<bool>("flag", PathType.Test));
            Assert.Equal(new byte[] { 1, 2, 3 }, GetRegistry<byte[]>("bytes", PathType.Test));
        }

        [Fact]
        public void CheckRemoveAndRemovePath()
        {
            SetRegistry("a", "1", PathType.Test);
            SetRegistry("b", "2", PathType.Test);
            Assert.True(CheckRegistry("a", PathType.Test));

            Assert.True(RemoveRegistry("a", PathType.Test));
            Assert.False(CheckRegistry("a", PathType.Test));
            Assert.True(CheckRegistry("b", PathType.Test));

            // RemovePath is expected to drop every remaining value, so b, still present above, is
            // gone.
            Assert.True(RemovePath(PathType.Test));
            Assert.False(CheckRegistry("b", PathType.Test));
        }

        [Fact]
        public void MissingValueGivesDefault_UnsupportedTypeThrows()
        {
            // T is inferred from the default "none", and a missing name is expected to yield that
            // default instead of throwing.
            Assert.Equal("none", GetRegistry("missing", PathType.Test, "none"));
            // A double is expected to be rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => SetRegistry("d", 1.5, PathType.Test));
        }

        [Fact]
        public void SetRegistryLocalMachine_ThenGetRegistryLocalMachine()
        {
            SetRegistryLocalMachine("machine", "wide", PathType.Test);

            Assert.Equal("wide", GetRegistryLocalMachine<string>("machine", PathType.Test));
            // The test deletes the LocalMachine key it wrote itself instead of leaving that to
            // Dispose.
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\RenviVio\CashMate", false);
        }
    }
}
