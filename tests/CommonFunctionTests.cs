/*
 * Unit tests of CommonFunction's static helpers: the key, email and date checks, date ID
 * conversion, escaping for LIKE patterns, and the page title values, which are read back per
 * HttpContext.
 */
using System;
using System.IO;
using System.Web;
using cylaria.Core;
using Xunit;

namespace cylaria.Tests
{
    public class CommonFunctionTests
    {
        [Fact]
        public void ValidateKeyAcceptsLettersDigitsUnderscoreAndDashOnly()
        {
            // Letters of both cases, digits, underscore and dash pass; a space or an at sign
            // fails.
            Assert.True(CommonFunction.validate_key("Admin_01-x"));
            Assert.False(CommonFunction.validate_key("ad min"));
            Assert.False(CommonFunction.validate_key("admin@site"));
        }

        [Fact]
        public void DateValidReadsDayMonthYearAndRefusesImpossibleDates()
        {
            Assert.True(CommonFunction.DateValid("29/02/2024"));
            Assert.False(CommonFunction.DateValid("29/02/2023"));
            // Dashes as separators are refused, and ToDate reads the first field as the day and
            // the second as the month.
            Assert.False(CommonFunction.DateValid("12-01-2024"));
            Assert.Equal(new DateTime(2024, 1, 12), CommonFunction.ToDate("12/01/2024"));
        }

        [Fact]
        public void DateIdRoundTripsWithZeroPadding()
        {
            // Month and day are padded to two digits in year, month, day order, and FromDateID
            // reads the same eight digits back.
            Assert.Equal("20240305", CommonFunction.GetDateID(new DateTime(2024, 3, 5)));
            Assert.Equal(new DateTime(2024, 3, 5), CommonFunction.FromDateID("20240305"));
        }

        [Fact]
        public void ValidateEmailNeedsExactlyOneAt()
        {
            Assert.True(CommonFunction.validate_email("a@b.c"));
            Assert.False(CommonFunction.validate_email("ab.c"));
            Assert.False(CommonFunction.validate_email("a@b@c"));
        }

        [Fact]
        public void NormalizeSqlEscapesEachLikeWildcardAndBracketOnce()
        {
            // Percent and the opening bracket are wrapped in brackets, a closing bracket becomes
            // []] and a single quote is doubled; the brackets added by one rule are not escaped
            // again by another.
            Assert.Equal("5[%] [[]a[]] O''Hara", CommonFunction.NormalizeSQL("5% [a] O'Hara"));
        }

        [Fact]
        public void PageTitleDescriptionAndKeywordsAreKeptPerRequest()
        {
            HttpContext first = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(TextWriter.Null));
            HttpContext second = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(TextWriter.Null));
            try
            {
                // Values set in the second context must not change those read back in the first,
                // so they are kept per context.
                HttpContext.Current = first;
                CommonFunction.ChangeHtmlTitle("First", "one", "a");
                HttpContext.Current = second;
                CommonFunction.ChangeHtmlTitle("Second", "two", "b");
                HttpContext.Current = first;
                Assert.Equal("First|one|a", CommonFunction.HtmlTitle + "|" + CommonFunction.HtmlDescription + "|" + CommonFunction.HtmlKeyword);
            }
            finally { HttpContext.Current = null; }
        }
    }
}
