/*
 * Checks that PredicateExtensionses builds expressions a queryable list can run, with True and
 * False as seeds and And and Or chained left to right.
 */
using System.Linq;
using Xunit;

namespace ZENDARIX.MagicData.Common.Tests
{
    [Collection("MagicData")]
    public class PredicateExtensionsesTests
    {
        [Fact]
        public void TrueFalseAndOrFilterAList()
        {
            var numbers = Enumerable.Range(1, 10).AsQueryable();

            Assert.Equal(10, numbers.Where(PredicateExtensionses.True<int>()).Count());
            Assert.Empty(numbers.Where(PredicateExtensionses.False<int>()));
            Assert.Equal(new[] { 4, 5 }, numbers.Where(PredicateExtensionses.True<int>().And(n => n > 3).And(n => n < 6)));
            Assert.Equal(new[] { 1, 10 }, numbers.Where(PredicateExtensionses.False<int>().Or(n => n == 1).Or(n => n == 10)));
            // The chain reads as (true && n > 8) || n == 2, so it keeps 2, 9 and 10.
            Assert.Equal(new[] { 2, 9, 10 }, numbers.Where(PredicateExtensionses.True<int>().And(n => n > 8).Or(n => n == 2)));
            var all = numbers.ToArray();
            // A predicate that captures a local array still runs: n is kept when 2n is in 1..10,
            // which gives 1 to 5.
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, numbers.Where(PredicateExtensionses.True<int>().And(n => all.Any(m => m == n * 2))));
        }
    }
}
