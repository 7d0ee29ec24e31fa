/*
 * Checks two sets of helpers. The JObject reading extensions return the caller's default when the
 * key is missing, the token has another type or the object itself is null. The
 * CancellationTokenSourceUtility helpers cancel, dispose and replace token sources.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Delirium.Shared;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Delirium.Tests
{
    public class SharedTests
    {
        /// <summary>
        /// Holds one token of each kind the readers are tried on: integer, float, string, JSON
        /// null, array, object, a day as a number and as a name, and a string that is no day.
        /// </summary>
        private static readonly JObject Node = JObject.Parse(
            "{\"int\":7,\"float\":2.5,\"text\":\"hi\",\"nil\":null,\"list\":[1,2],\"obj\":{\"a\":1},\"day\":5,\"dayName\":\"fRiDaY\",\"bad\":\"someday\"}");

        /// <summary>
        /// The float 2.5 is not truncated to 2; any token but an integer gives the default.
        /// </summary>
        [Theory]
        [InlineData("int", 7)]
        [InlineData("float", -1)]
        [InlineData("missing", -1)]
        public void GetInt_ReadsOnlyIntegers(string key, int expected) => Assert.Equal(expected, Node.GetInt(key, -1));

        /// <summary>
        /// The integer 7 widens to 7.0, while a string gives the default.
        /// </summary>
        [Theory]
        [InlineData("float", 2.5f)]
        [InlineData("int", 7f)]
        [InlineData("text", -1f)]
        public void GetFloat_WidensIntegers(string key, float expected) => Assert.Equal(expected, Node.GetFloat(key, -1));

        /// <summary>
        /// A JSON null or a number gives the default; nothing is converted to text.
        /// </summary>
        [Theory]
        [InlineData("text", "hi")]
        [InlineData("nil", "d")]
        [InlineData("int", "d")]
        public void GetString_ReadsOnlyStrings(string key, string expected) => Assert.Equal(expected, Node.GetString(key, "d"));

        /// <summary>
        /// 5 is Friday's numeric value, and "fRiDaY" matches ignoring case. With no default passed,
        /// an unknown name or a missing key gives Sunday, the enum's zero value.
        /// </summary>
        [Theory]
        [InlineData("day", DayOfWeek.Friday)]
        [InlineData("dayName", DayOfWeek.Friday)]
        [InlineData("bad", DayOfWeek.Sunday)]
        [InlineData("missing", DayOfWeek.Sunday)]
        public void GetEnumValue_ByNumberOrNameIgnoringCase(string key, DayOfWeek expected) =>
            Assert.Equal(expected, Node.GetEnumValue<DayOfWeek>(key));

        [Fact]
        public void GetListAndGetValue_ReadOnlyTheirTokenType()
        {
            Assert.Equal(new List<int> { 1, 2 }, Node.GetList<int>("list"));
            // An object is not read as a list, and an array is not read as an object value.
            Assert.Null(Node.GetList<int>("obj"));
            Assert.Equal(1, Node.GetValue<Dictionary<string, int>>("obj")["a"]);
            Assert.Null(Node.GetValue<List<int>>("list"));
        }

        [Fact]
        public void NullNode_GivesDefaults()
        {
            JObject none = null;
            // The readers are extension methods, so they run on a null JObject and return each
            // default.
            Assert.Equal((4, 1.5f, "d"), (none.GetInt("int", 4), none.GetFloat("float", 1.5f), none.GetString("text", "d")));
            Assert.Null(none.GetList<int>("list"));
            Assert.Null(none.GetValue<object>("obj"));
            Assert.Equal(DayOfWeek.Sunday, none.GetEnumValue<DayOfWeek>("day"));
        }

        [Fact]
        public void CancelAndDispose_CancelsDisposesAndNullsTheReference()
        {
            var source = new CancellationTokenSource();
            var old = source;
            var token = source.Token;
            // Cancels and disposes the source, then clears the caller's variable; a second call on
            // the now null variable must not throw.
            CancellationTokenSourceUtility.CancelAndDispose(ref source);
            Assert.Null(source);
            Assert.True(token.IsCancellationRequested);
            Assert.Throws<ObjectDisposedException>(() => old.Token);
            CancellationTokenSourceUtility.CancelAndDispose(ref source);
        }

        [Fact]
        public void RecreateAndCancelAndNew_CancelTheOldAndGiveAFreshSource()
        {
            var old = new CancellationTokenSource();
            // Recreate cancels the source it is given and returns a fresh one. CancelAndNew does
            // the same through the variable and also fills a null variable.
            var fresh = CancellationTokenSourceUtility.Recreate(old);
            Assert.True(old.IsCancellationRequested);
            Assert.False(fresh.IsCancellationRequested);
            var source = fresh;
            CancellationTokenSourceUtility.CancelAndNew(ref source);
            Assert.True(fresh.IsCancellationRequested);
            Assert.NotSame(fresh, source);
            Assert.False(source.IsCancellationRequested);
            source = null;
            CancellationTokenSourceUtility.CancelAndNew(ref source);
            Assert.NotNull(source);
        }

        [Fact]
        public void CancelAndDisposeSafe_SwallowsErrors()
        {
            var throwing = new CancellationTokenSource();
            throwing.Token.Register(() => throw new InvalidOperationException());
            // The registered callback throws when cancellation runs, yet the safe variant lets
            // nothing escape and the source still ends up cancelled. The ref overload also accepts
            // a source that is already disposed.
            CancellationTokenSourceUtility.CancelAndDisposeSafe(throwing);
            Assert.True(throwing.IsCancellationRequested);
            var disposed = new CancellationTokenSource();
            disposed.Dispose();
            CancellationTokenSourceUtility.CancelAndDisposeSafe(ref disposed);
        }
    }
}
