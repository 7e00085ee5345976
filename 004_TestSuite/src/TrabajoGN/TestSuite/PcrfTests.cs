/*
 * Checks the PCRF model's rules: Receive passes a CmdStub to GetRxMessageRule, and React raises a
 * pooled PCRFEvent on session sid1. The rules share session state across calls, so steps in a test
 * build on each other. A step the state does not allow throws InvalidOperationException, which the
 * tests read as "not enabled". One test builds a table from the kind each first AAR opens to the
 * events that kind enables.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RxCommonTypes;
using RxProtocol;

namespace GeoNetworking.ThreadTestSuite
{
    /// <summary>
    /// The rules of PCRFModelProgram, each test from the initial state, on session "a".
    /// </summary>
    [TestClass()]
    public class PcrfTests
    {
        [TestInitialize()]
        public void StartFromTheInitialState()
        {
            ModelState.Reset(typeof(PCRFModelProgram));
        }

        private static Command Receive(CmdStub c)
        {
            return PCRFModelProgram.GetRxMessageRule(c);
        }

        private static Command React(PCRFEvent e)
        {
            return PCRFModelProgram.ReactOnEventRule(SessionIdPool.sid1, e);
        }

        [TestMethod()]
        public void GetRxMessageAnswersAFirstAARWithSuccess()
        {
            // A first AAR on sid1 is answered with success in the second AVP.
            Command answer = Receive(CmdStub.c07);

            Assert.AreEqual("AAAns:a", answer.ToString());
            Assert.AreEqual("DIAMETER_SUCCESS", answer.avps[1].Data);
        }

        [TestMethod()]
        public void ReactOnEventSendsTheRequestThatTheEventCallsFor()
        {
            Receive(CmdStub.c07);

            // After the session is opened with c07, e3 yields an RAR carrying the loss-of-bearer
            // spec action and a flows AVP at the positions checked below.
            Command request = React(PCRFEventPool.e3);

            Assert.AreEqual("RAReq:a", request.ToString());
            Assert.AreEqual(SpecActionKinds.LOSS_OF_BEARER, request.avps[1].Data);
            Assert.AreEqual(AVP.FlowsCode, request.avps[2].Code);
        }

        [TestMethod()]
        public void AFirstAAROpensASessionOfTheKindItsAVPsCarry()
        {
            // Every AAR is tried against every listed event, each pair from a fresh state. "+"
            // means the event was enabled and "-" means it threw. For example, "AAReq:a:IPFlMan
            // -+--" means that only e2 is enabled after c09.
            CmdStub[] aars = { CmdStub.c07, CmdStub.c08, CmdStub.c09, CmdStub.c10, CmdStub.c11, CmdStub.c12, CmdStub.c13 };
            PCRFEvent[] kindEvents = { PCRFEventPool.e5, PCRFEventPool.e2, PCRFEventPool.e4, PCRFEventPool.e6 };
            List<string> enabled = new List<string>();
            foreach (CmdStub aar in aars)
            {
                string row = aar + " ";
                foreach (PCRFEvent e in kindEvents)
                {
                    // A reset is needed for each pair, because both the AAR and the event have
                    // already changed the session.
                    StartFromTheInitialState();
                    Receive(aar);
                    try
                    {
                        React(e);
                        row += "+";
                    }
                    catch (InvalidOperationException)
                    {
                        row += "-";
                    }
                }
                enabled.Add(row);
            }

            CollectionAssert.AreEqual(new[] {
                "AAReq:a:Default ----",
                "AAReq:a:IPCTChg +---",
                "AAReq:a:IPFlMan -+--",
                "AAReq:a:SDC ----",
                "AAReq:a:SDCU ---+",
                "AAReq:a:SubSPS --+-",
                "AAReq:a:PrvSPS --+-",
            }, enabled);
        }

        [TestMethod()]
        public void AMessageOrEventOutsideASessionOrItsKindIsNotEnabled()
        {
            // Without a session, neither an STR nor event e1 is enabled.
            Assert.ThrowsExactly<InvalidOperationException>(() => Receive(CmdStub.c16), "only an AAR opens a session");
            Assert.ThrowsExactly<InvalidOperationException>(() => React(PCRFEventPool.e1));
            // c12 opens a SubSPS session, according to the table above.
            Receive(CmdStub.c12);

            Assert.ThrowsExactly<InvalidOperationException>(() => Receive(CmdStub.c07), "a session with media keeps them");
            Assert.ThrowsExactly<InvalidOperationException>(() => Receive(CmdStub.c08), "no IP-CAN change AAR on an open session");
        }

        [TestMethod()]
        public void ASAAndRAAMoveTheSessionStateOn()
        {
            Receive(CmdStub.c09);
            Assert.ThrowsExactly<InvalidOperationException>(() => Receive(CmdStub.c15), "no RAA before an RAR");
            Assert.ThrowsExactly<InvalidOperationException>(() => Receive(CmdStub.c14), "no ASA before an ASR");
            // c09 opened an IPFlMan session, where e2 is enabled. It sends an RAR, and further
            // messages must then wait for the RAA.
            React(PCRFEventPool.e2);
            Assert.ThrowsExactly<InvalidOperationException>(() => Receive(CmdStub.c16), "the RAR waits for its RAA");

            Receive(CmdStub.c15);

            Assert.AreEqual("AAAns:a", Receive(CmdStub.c07).ToString(), "the RAA brings the session back to normal");
            // Back in the normal state, e1 aborts with an ASR. An RAA is then refused, because no
            // RAR is pending.
            Assert.AreEqual("ASReq:a", React(PCRFEventPool.e1).ToString());
            Assert.ThrowsExactly<InvalidOperationException>(() => Receive(CmdStub.c15));

            Receive(CmdStub.c14);

            // After the ASA, only the STR is still accepted.
            Assert.ThrowsExactly<InvalidOperationException>(() => Receive(CmdStub.c09), "no AAR on an aborted session");
            Assert.AreEqual("STAns:a", Receive(CmdStub.c16).ToString());
        }

        [TestMethod()]
        public void STROnASessionModifiedToSDCUAnswersWithTheUsageReport()
        {
            Receive(CmdStub.c07);
            // c11 modifies the Default session opened by c07 into SDCU. Its answer holds only the
            // session id AVP.
            Assert.AreEqual(1, Receive(CmdStub.c11).avps.Count, "a modification is answered without a result code");

            Command answer = Receive(CmdStub.c16);

            Assert.AreEqual("STAns:a", answer.ToString());
            // Because the session became SDCU, the STA carries the usage report as its second AVP.
            Assert.AreEqual(AVP.getSCDURepAVP(), answer.avps[1]);
            Assert.ThrowsExactly<InvalidOperationException>(() => Receive(CmdStub.c16), "the session is closed");
        }
    }
}
