/*
 * Checks the AF model's rules by driving them through two helpers: Receive hands a CmdStub to
 * GetRxMessageRule, and React raises an AFEStub event on session sid1 through ReactOnEventRule.
 * The model keeps state between calls, so the steps in a test build on one another and their order
 * matters. A step that the current state does not allow is expected to throw
 * InvalidOperationException, and that is how the tests show a rule is not enabled. Results are
 * compared by the commands' ToString forms and by their AVP codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RxCommonTypes;
using RxProtocol;

namespace GeoNetworking.ThreadTestSuite
{
    /// <summary>
    /// The rules of AFModelProgram, each test from the initial state, on session "a".
    /// </summary>
    [TestClass()]
    public class AfTests
    {
        /// <summary>
        /// Runs before each test and reruns the model's type initializer, so no session left over
        /// from an earlier test remains. The first test also calls it directly between cases.
        /// </summary>
        [TestInitialize()]
        public void StartFromTheInitialState()
        {
            ModelState.Reset(typeof(AFModelProgram));
        }

        private static Command Receive(CmdStub c)
        {
            return AFModelProgram.GetRxMessageRule(c);
        }

        /// <summary>
        /// Every event goes to sid1. The one test that needs a second session calls
        /// ReactOnEventRule directly with sid2.
        /// </summary>
        private static Command React(AFEStub e)
        {
            return AFModelProgram.ReactOnEventRule(SessionIdPool.sid1, e);
        }

        [TestMethod()]
        public void ReactOnEventInitiatesEachSessionKindWithItsAVPs()
        {
            List<string> aars = new List<string>();
            // Each event starts from a fresh state, because a second initiation on sid1 would
            // throw, as the last test shows.
            foreach (AFEStub e in new[] { AFEStub.e01, AFEStub.e02, AFEStub.e03, AFEStub.e04, AFEStub.e05 })
            {
                StartFromTheInitialState();
                Command aar = React(e);
                // Builds a row such as "AAReq:a:SDC 263,530": the request's ToString, then the
                // codes of its AVPs in order. The assertion therefore checks both the session kind
                // and the AVP list.
                aars.Add(aar + " " + string.Join(",", Enumerable.Range(0, aar.avps.Count).Select(i => aar.avps[i].Code)));
            }

            CollectionAssert.AreEqual(new[] {
                "AAReq:a:Default 263",
                "AAReq:a:SDC 263,530",
                "AAReq:a:SDCU 263,513,530",
                "AAReq:a:SubSPS 263,517,513",
                "AAReq:a:PrvSPS 263,517,513",
            }, aars);
        }

        [TestMethod()]
        public void GetRxMessageAnswersAnRARWithAnRAA()
        {
            React(AFEStub.e01);
            // Receiving c01 first is what enables c02. Before it, the last test shows c02 is
            // refused.
            Receive(CmdStub.c01);

            Assert.AreEqual("RAAns:a", Receive(CmdStub.c02).ToString());
        }

        [TestMethod()]
        public void AnASRAbortsTheSessionUntilItIsTerminated()
        {
            React(AFEStub.e01);
            Receive(CmdStub.c01);

            Assert.AreEqual("ASAns:a", Receive(CmdStub.c03).ToString());

            // After the abort, an RAR is no longer accepted. Termination (e10) is the only step
            // still enabled.
            Assert.ThrowsExactly<InvalidOperationException>(() => Receive(CmdStub.c02));
            Assert.AreEqual("STReq:a", React(AFEStub.e10).ToString());
            Receive(CmdStub.c04);
            // Once the STA has been received, sid1 is gone, so even c01 is not enabled any more.
            Assert.ThrowsExactly<InvalidOperationException>(() => Receive(CmdStub.c01), "the STA closes the session");
        }

        [TestMethod()]
        public void AModificationKeepsTheMediaOfASessionAndWaitsForItsAnswer()
        {
            // e05 opens a PrvSPS session, whose request carries the AVP codes 263,517,513 in the
            // first test.
            React(AFEStub.e05);
            Receive(CmdStub.c01);
            Assert.ThrowsExactly<InvalidOperationException>(() => React(AFEStub.e06), "a session with media keeps them");

            Assert.AreEqual("AAReq:a:PrvSPS", React(AFEStub.e09).ToString());

            Assert.ThrowsExactly<InvalidOperationException>(() => React(AFEStub.e10), "termination waits for the AAA");
            // Once c01 answers the modification, the rule returns a command that prints as
            // "Null:0", so no message is sent back.
            Assert.AreEqual("Null:0", Receive(CmdStub.c01).ToString());
            // A second session, sid2, is opened as Default with e01, and c05 is received for it.
            // On that session the modification e09 is refused.
            AFModelProgram.ReactOnEventRule(SessionIdPool.sid2, AFEStub.e01);
            AFModelProgram.GetRxMessageRule(CmdStub.c05);
            Assert.ThrowsExactly<InvalidOperationException>(() => AFModelProgram.ReactOnEventRule(SessionIdPool.sid2, AFEStub.e09), "a session without media gets none");
        }

        [TestMethod()]
        public void AMessageOrEventThatTheSessionStateDoesNotAllowIsNotEnabled()
        {
            // Before anything is initiated, neither a message nor an event on sid1 is enabled.
            Assert.ThrowsExactly<InvalidOperationException>(() => Receive(CmdStub.c01), "no session");
            Assert.ThrowsExactly<InvalidOperationException>(() => React(AFEStub.e06), "no session");
            React(AFEStub.e01);

            Assert.ThrowsExactly<InvalidOperationException>(() => React(AFEStub.e01), "initiated already");
            Assert.ThrowsExactly<InvalidOperationException>(() => Receive(CmdStub.c02), "no RAR before the AAA");
            Assert.ThrowsExactly<InvalidOperationException>(() => Receive(CmdStub.c04), "no STA before an STR");
            Assert.ThrowsExactly<InvalidOperationException>(() => React(AFEStub.e10), "no termination before the AAA");
        }
    }
}
