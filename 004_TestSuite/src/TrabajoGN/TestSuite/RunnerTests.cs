/*
 * Runs each program's Main with console output captured and compares the printed lines. Each Main
 * drives the same static model state that the other tests use, so the models it touches are reset
 * first. Without that, steps left by an earlier test would change what Main prints.
 */
using System;
using System.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace GeoNetworking.ThreadTestSuite
{
    /// <summary>
    /// Each program from its Main, with what it prints captured.
    /// </summary>
    [TestClass()]
    public class RunnerTests
    {
        /// <summary>
        /// Swaps Console.Out for a StringWriter while main runs and returns the output split into
        /// lines.
        /// </summary>
        private static string[] Run(Action main)
        {
            TextWriter original = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                main();
            }
            finally
            {
                // Restoring in finally keeps later output going to the real console even if Main
                // throws.
                Console.SetOut(original);
            }
            // Empty entries are dropped, so the final newline does not add an empty last line.
            return output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        }

        [TestMethod()]
        public void GeoNetworkingRunnerPrintsTheLSReplyStep()
        {
            // Only the GeoNetworking model is reset, because its Main drives nothing else.
            ModelState.Reset(typeof(GeoNetworkingUnitModel));
            CollectionAssert.AreEqual(new[] { "LSReplyReceived(LS_REPLY-000000000002-000000000002-000000000003)/0:[]0:[]" }, Run(GeoNetworking.Runner.Main));
        }

        [TestMethod()]
        public void RxRunnerPrintsThePCRFAndTheAFExchanges()
        {
            // The Rx Main drives both the PCRF and AF models. Each line shows the rule, its
            // argument and the command it returned.
            ModelState.Reset(typeof(RxProtocol.PCRFModelProgram));
            ModelState.Reset(typeof(RxProtocol.AFModelProgram));
            CollectionAssert.AreEqual(new[] {
                "Before GetRxMessageRule(AAReq:a:IPFlMan) / AAAns:a",
                "Before ReactOnEventRule(RulModFailure) / RAReq:a",
                "Before GetRxMessageRule(RAAns:a) / Null:0",
                "Before ReactOnEventRule(RulModFailure) / RAReq:a",
                "Before GetRxMessageRule(RAAns:a) / Null:0",
                "Before ReactOnEventRule(IPCANSTermn) / ASReq:a",
                "Before GetRxMessageRule(ASAns:a) / Null:0",
                "Before GetRxMessageRule(STReq:a) / STAns:a",
                "Before ReactOnEventRule(InitSn:Default) / AAReq:a:Default",
                "Before GetRxMessageRule(AAAns:a) / Null:0",
                "Before ReactOnEventRule(TermSn:Default) / STReq:a",
                "Before GetRxMessageRule(STAns:a) / Null:0",
            }, Run(RxProtocol.Runner.Main));
        }

        [TestMethod()]
        public void ATMRunnerPrintsAWithdrawal()
        {
            // Card is reset too, so that card 1 again has its full balance and the 10 requested is
            // paid out.
            ModelState.Reset(typeof(ATMExample.ATMModelProgram));
            ModelState.Reset(typeof(ATMExample.Card));
            CollectionAssert.AreEqual(new[] {
                "Before InsertCardRule(1)",
                "Before CheckPinRule(3456)",
                "Before RequestAmountRule(10) / 10",
                "Before GetMessageRule() / \"\"",
            }, Run(ATMExample.Runner.Main));
        }
    }
}
