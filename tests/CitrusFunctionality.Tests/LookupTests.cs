using System;
using System.IO;
using System.Runtime.InteropServices;
using CaseLaw;
using Microsoft.Office.Interop.Word;
using Xunit;

namespace CitrusFunctionality.Tests
{
    public class LookupTests
    {
        /// <summary>The sample case files (examples/cases), copied beside the tests.</summary>
        static readonly string Cases = Path.Combine(Path.GetDirectoryName(new Uri(typeof(LookupTests).Assembly.CodeBase).LocalPath), "cases");

        /// <summary>
        /// The three calls must come before the hand-over so that their records are cached.
        /// </summary>
        [Fact]
        public void GetDocFromTelbenoAsksTheServiceThenTheCaseDocumentAndCachesTheRecord()
        {
            var word = new WordApplication();
            TestHost.Document(word, "Text.");
            // The service is registered under the ProgId LMOInterface looks for.
            word.RegisterCOMAddIn(LMOInterface.LMOProgId, "case-law service", new CaseLawService(Cases));
            var lmo = new LMOInterface();
            string own, parallel, unknown, again;

            // 153 falls inside Roe (first page 113), and the record gives the first page, not the
            // page asked for.
            lmo.GetDocFromTelbeno("410", "U.S.", "153", out own);
            lmo.GetDocFromTelbeno("93", "S. Ct.", "739", out parallel);
            lmo.GetDocFromTelbeno("411", "U.S.", "1", out unknown);

            Assert.Equal("<Response><Record><Party1>Roe</Party1><Party2>Wade</Party2><Vol>410</Vol><Reporter>U.S.</Reporter><FirstPage>113</FirstPage>"
                + "<Court>Supreme Court of the United States</Court><DecisionDate>1/22/1973</DecisionDate><LNI>roe</LNI></Record></Response>", own);
            // The service knows Doe v. Bolton by its U.S. cite only; its document gives the first page from its star paging.
            Assert.Equal("<Response><Record><Party1>Doe</Party1><Party2>Bolton</Party2><Vol>93</Vol><Reporter>S. Ct.</Reporter><FirstPage>739</FirstPage>"
                + "<Court>Supreme Court of the United States</Court><DecisionDate>1/22/1973</DecisionDate><LNI>1234567890987654321</LNI></Record></Response>", parallel);
            // An unknown cite still yields a record, with "*NO*" in place of the party, first
            // page, court and date.
            Assert.Equal("<Response><Record><Party1>*NO*</Party1><Party2></Party2><Vol>411</Vol><Reporter>U.S.</Reporter><FirstPage>*NO*</FirstPage>"
                + "<Court>*NO*</Court><DecisionDate>*NO*</DecisionDate><LNI>1234567890987654321</LNI></Record></Response>", unknown);

            // A host without the service: what was asked before comes from the cache, by the mapped reporter.
            TestHost.HandOver(new WordApplication());
            // The reporter is written in lower case here, yet the cached record is returned.
            lmo.GetDocFromTelbeno("410", "u.s.", "153", out again);
            Assert.Equal(own, again);
            lmo.GetDocFromTelbeno("411", "U.S.", "1", out again);
            Assert.Equal(unknown, again);
            // A cite never asked before has no cached record and no service to ask, so the call
            // throws COMException.
            Assert.Throws<COMException>(() => lmo.GetDocFromTelbeno("410", "U.S.", "154", out again));
        }

        [Fact]
        public void BuildCitationRequestMovesTheDivisionLetterOfAFlaLWeeklyPageToTheReporter()
        {
            TestHost.Document(new WordApplication());
            var lmo = new LMOInterface();

            // The "D" of "D 123" becomes part of the reporter code "flalweeklyd", and the pin is
            // just 123. FirstPage is left empty and the jurisdiction is bluebook.
            Assert.Equal("<Request><Vol>33</Vol><Reporter>flalweeklyd</Reporter><FirstPage></FirstPage><PinPage>123</PinPage><Jurisdiction>bluebook</Jurisdiction></Request>",
                lmo.buildCitationRequest("33", "Fla. L. Weekly", "D 123"));
            // For So. 2d the letter stays in the pin, lower-cased as "d123", and the reporter code
            // is "so2d".
            Assert.Contains("<Reporter>so2d</Reporter><FirstPage></FirstPage><PinPage>d123</PinPage>", lmo.buildCitationRequest("5", "So. 2d", "D123"));
        }
    }
}
