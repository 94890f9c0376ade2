/*
 * Checks rules that need no running form: FNV-1a hash values, OlxUser JSON mapping, how
 * AppSession.SetData stores its lists, and which number FindPhone picks.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Obsalin;
using Obsalin.Shared;
using Xunit;

namespace Tests
{
    public class RuleTests
    {
        [Fact]
        public void Fnv1aGivesTheStandardHashes()
        {
            // For "a": 0x811C9DC5 XOR 0x61 is 0x811C9DA4, and multiplying by 16777619 modulo 2^32
            // gives 0xE40C292C.
            Assert.Equal(new[] { 0x811C9DC5u, 0xE40C292Cu, 0xBF9CF968u }, new[] { "", "a", "foobar" }.Select(Fnv1aHasher.ComputeStringHash));
        }

        [Fact]
        public void OlxUserIsReadFromJson()
        {
            OlxUser user = JsonConvert.DeserializeObject<OlxUser>("{\"data\":{\"id\":7,\"phone\":\"0812\",\"images\":[{}],\"showroom_address\":{}}}");
            Assert.Equal(7, user.data.id);
            Assert.Equal("0812", user.data.phone);
            // One empty object in "images" must still give one element.
            Assert.Single(user.data.images);
        }

        [Fact]
        public void SetDataKeepsListsByReferenceAndNullReplaces()
        {
            AppSession session = new AppSession("code", "name", null);
            List<Lead> results = new List<Lead>();
            // SetData must keep the passed list instance itself, and a null argument must leave
            // Logs null.
            session.SetData(results, null);
            Assert.Same(results, session.Results);
            Assert.Null(session.Logs);
        }

        /// <summary>
        /// A landline, a short "0812" and a number inside a longer digit run must all give an empty
        /// string.
        /// </summary>
        [Theory]
        [InlineData("WA 081234567890.", "081234567890")]
        [InlineData("<p>6281398765432</p>", "6281398765432")]
        [InlineData("HP +6285711223344", "+6285711223344")]
        [InlineData("Kantor 021 5551234, kode 0812", "")]
        [InlineData("order 3081234567890", "")]
        public void FindPhoneTakesTheFirstMobileNumber(string html, string phone)
        {
            Assert.Equal(phone, FrmBukalapakComX.FindPhone(html));
        }
    }
}
