using System;
using System.Collections.Generic;
using JalreTec;
using Microsoft.Win32;
using SharedUtils;
using Xunit;

namespace Program.Tests.JalreTec
{
    public class PlatformTests
    {
        [Fact]
        public void Registry_SetThenGet()
        {
            var key = @"Software\JalreTecTests\" + Guid.NewGuid().ToString("N");
            try
            {
                Assert.True(RegistryUtils.SetString(RegistryUtils.Hive.CurrentUser, key, "Path", @"C:\data"));
                Assert.True(RegistryUtils.SetInt(RegistryUtils.Hive.CurrentUser, key, "Count", 42));
                Assert.Equal(@"C:\data", RegistryUtils.GetString(RegistryUtils.Hive.CurrentUser, key, "Path"));
                Assert.Equal(42, RegistryUtils.GetInt(RegistryUtils.Hive.CurrentUser, key, "Count"));
                Assert.Null(RegistryUtils.GetString(RegistryUtils.Hive.CurrentUser, key, "None"));
                Assert.Equal(0, RegistryUtils.GetInt(RegistryUtils.Hive.CurrentUser, key + "x", "Count"));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(key, false);
            }
        }

        static Union2<Exception, Tuple<int, int, string>> Step(int i, int n)
        {
            return new Union2<Exception, Tuple<int, int, string>>(Tuple.Create(i, n, "step " + i));
        }

        [Fact]
        public void ProgressBar_RunsStepsToCompletion()
        {
            var seen = new List<bool>();
            bool cancelled = Ui.Run(() => ProgressBarForm.Run("work", c => { seen.Add(c); return Step(seen.Count, 3); }).Result);
            Assert.False(cancelled);
            Assert.Equal(new[] { false, false, false }, seen);
        }

        [Fact]
        public void ProgressBar_StopsAtAnErrorFromTheStep()
        {
            int calls = 0;
            bool cancelled = Ui.Run(() => ProgressBarForm.Run("work", c =>
                ++calls == 2 ? new Union2<Exception, Tuple<int, int, string>>(new InvalidOperationException()) : Step(calls, 5)).Result);
            Assert.False(cancelled);
            Assert.Equal(2, calls);
        }
    }
}
