/*
 * Runs xUnit checks on DallaVo helpers, each against small local fakes or the shared StandIn
 * screen state. The fakes count what happens to them, so the tests can assert on side effects as
 * well as on return values. StandIn is static, so each test starts and ends by clearing it.
 */
using System;
using System.Collections.Generic;
using DallaVo.Helper;
using DallaVo.Io.Path;
using DallaVo.Maths;
using DallaVo.Reflection;
using DallaVo.Utilities.Adverts;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class HelperTests : IDisposable
    {
        private class Result : IReflectionTypeResult
        {
        }

        private class Query : IReflectionTypeQuery
        {
            public int reads;
            public IReflectionTypeResult result
            {
                get
                {
                    reads++;
                    // A new Result is built on every read, so Assert.Same passes only if the
                    // helper keeps the first result instead of reading again.
                    return new Result();
                }
            }
        }

        private class Disposable : IDisposable
        {
            public int disposals;
            public void Dispose() => disposals++;
        }

        /// <summary>
        /// xUnit builds a new instance per test and disposes it afterwards, so clearing here and in
        /// Dispose keeps screen settings from leaking between tests.
        /// </summary>
        public HelperTests() => StandIn.Clear();
        public void Dispose() => StandIn.Clear();

        [Fact]
        public void ReflectionQueryResultIsReadOnce()
        {
            var query = new Query();
            var first = AttributeHelper.GetReflectionTypeResult(query);
            Assert.Same(first, AttributeHelper.GetReflectionTypeResult(query));
            Assert.Equal(1, query.reads);
        }

        /// <summary>
        /// Diagonals: sqrt(1080²+1920²) ≈ 2202.9 px / 400 dpi ≈ 5.507, and sqrt(1536²+2048²) = 2560
        /// / 264 ≈ 9.697. Both round to the expected one-decimal value; zero dpi expects size 0 and
        /// no tablet.
        /// </summary>
        [Theory]
        [InlineData(1080, 1920, 400, 5.5f, false)]
        [InlineData(1536, 2048, 264, 9.7f, true)]
        [InlineData(1080, 1920, 0, 0, false)]
        public void DeviceSizeAndKind(int width, int height, float dpi, float inches, bool tablet)
        {
            StandIn.SetScreen(width, height, dpi);
            Assert.Equal(inches, DeviceHelper.PhysicalScreenSize, 1);
            Assert.Equal(tablet, DeviceHelper.IsTablet);
            Assert.Equal(tablet, DeviceHelper.Data["Tablet"]);
        }

        [Fact]
        public void DisposeAndMakeDefaultDisposesOnceAndClears()
        {
            var disposable = new Disposable();
            // A second reference keeps the object reachable, so its count can be checked after the
            // ref variable is reset.
            var variable = disposable;
            DisposableHelper.DisposeAndMakeDefault(ref variable);
            // The second call sees the reset variable and must not dispose again, so the count
            // stays 1.
            DisposableHelper.DisposeAndMakeDefault(ref variable);
            Assert.Null(variable);
            Assert.Equal(1, disposable.disposals);
        }

        [Fact]
        public void FileUrlEscapesEachComponent()
        {
            // Slashes are kept while the space and plus become %20 and %2B.
            Assert.Equal("file:///tmp/a%20b/c%2Bd.txt", FilenameHelper.GetFileUrl(new SystemPath("/tmp/a b/c+d.txt")));
        }

        [Fact]
        public void HermiteMeetsItsEndPointsAndTangents()
        {
            Vector3 p0 = new Vector3(1, 2, 3), m0 = new Vector3(0, 1, 0), p1 = new Vector3(4, 0, 1), m1 = new Vector3(2, 0, 0);
            Assert.Equal(p0, SplineHelper.Hermite.CalculateValue(p0, m0, p1, m1, 0));
            Assert.Equal(p1, SplineHelper.Hermite.CalculateValue(p0, m0, p1, m1, 1));
            Assert.Equal(m0, SplineHelper.Hermite.CalculateGradient(p0, m0, p1, m1, 0));
            Assert.Equal(m1, SplineHelper.Hermite.CalculateGradient(p0, m0, p1, m1, 1));
        }

        [Fact]
        public void RequestCallbacksAreReachedAndThrowingOnesSwallowed()
        {
            var calls = new List<string>();
            new PlatformRequestAction(() => calls.Add("complete"), error => calls.Add(error)).CallComplete();
            new PlatformRequestAction(null, error => calls.Add(error)).CallFailed("offline");
            // Both callbacks throw, and the calls must still return, leaving only the two earlier
            // entries in the list.
            var throwing = new PlatformRequestAction(() => throw new Exception(), error => throw new Exception());
            throwing.CallComplete();
            throwing.CallFailed("ignored");
            Assert.Equal(new[] { "complete", "offline" }, calls);
        }

        [Theory]
        [InlineData(false, false, false, "watched")]
        [InlineData(true, false, false, "cancelled")]
        [InlineData(true, true, false, "coins 5, watched")]
        [InlineData(true, false, true, "failed, cancelled")]
        public void DisplayCompleteCountsAsWatchedOnlyWithARequiredReward(bool rewardRequired, bool rewarded, bool error, string outcome)
        {
            var calls = new List<string>();
            // The error callback is calls.Add itself, so an error message lands in the list as is.
            var display = new PlatformDisplayAction(() => calls.Add("watched"), () => calls.Add("cancelled"), calls.Add, (name, amount) => calls.Add($"{name} {amount}"), rewardRequired);
            if (rewarded) display.CallRewardGiven("coins", 5);
            if (error) display.CallError("failed");
            display.CallComplete();
            Assert.Equal(outcome, string.Join(", ", calls));
        }
    }
}
