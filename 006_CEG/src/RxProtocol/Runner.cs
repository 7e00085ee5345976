/*
 * Drives both model programs directly from the console, printing each input followed by the rule's
 * result. Both models keep their sessions in static dictionaries, so each call depends on the
 * state left by the calls before it, and reordering or removing a step can make a later condition
 * fail. Mainx sends four commands to the PCRF model. Main interleaves PCRF messages and events on
 * sid1, then runs an AF event and message sequence on the same id.
 */
using System;

namespace RxProtocol
{
    public class Runner
    {
        /// <summary>
        /// Test CEGs
        /// </summary>
        public static void Mainx()
        {           

            // Reused for each result. The printout shows the pool command first, then the returned
            // command after the slash.
            RxCommonTypes.Command rs;

            RxCommonTypes.Command cmd01=RxCommonTypes.CommandPool.cmd01;
            RxCommonTypes.Command cmd02 = RxCommonTypes.CommandPool.cmd02;
            RxCommonTypes.Command cmd05 = RxCommonTypes.CommandPool.cmd05;

            Console.Out.Write("Before GetRxMessageRule(" + cmd01 + ")");
            // The stub is mapped to a pool command inside the rule. c01 there maps to cmd01, which
            // is what the preceding line prints.
            rs = PCRFModelProgram.GetRxMessageRule(RxCommonTypes.CmdStub.c01);
            Console.Out.WriteLine("/" + rs);

            Console.Out.Write("Before GetRxMessageRule(" + cmd01 + ")");
            // Same command again, so it works on whatever session the previous call created for
            // that id and takes the known-session branch.
            rs = PCRFModelProgram.GetRxMessageRule(RxCommonTypes.CmdStub.c01);
            Console.Out.WriteLine("/" + rs);

            Console.Out.Write("Before GetRxMessageRule(" + cmd02 + ")");
            rs = PCRFModelProgram.GetRxMessageRule(RxCommonTypes.CmdStub.c02);
            Console.Out.WriteLine("/" + rs);

            Console.Out.Write("Before GetRxMessageRule(" + cmd05 + ")");
            rs = PCRFModelProgram.GetRxMessageRule(RxCommonTypes.CmdStub.c05);
            Console.Out.WriteLine("/" + rs);
        }

        /// <summary>
        /// Test TBR rules
        /// </summary>
        public static void Main()
        {
                        
            // This sequence prints the stub itself, not the pooled command it maps to.
            Console.Out.Write("Before GetRxMessageRule(" + RxCommonTypes.CmdStub.c09 + ")");
            RxCommonTypes.Command rs1 = PCRFModelProgram.GetRxMessageRule(RxCommonTypes.CmdStub.c09);
            Console.Out.WriteLine(" / " + rs1);

            Console.Out.Write("Before ReactOnEventRule(" + RxCommonTypes.PCRFEventPool.e2 + ")");

            // The event requires a PCRF session for sid1, so the preceding message must have
            // created one.
            RxCommonTypes.Command rs2 = PCRFModelProgram.ReactOnEventRule(RxCommonTypes.SessionIdPool.sid1, RxCommonTypes.PCRFEventPool.e2);
            Console.Out.WriteLine(" / " + rs2);

            Console.Out.Write("Before GetRxMessageRule(" + RxCommonTypes.CmdStub.c15 + ")");
            RxCommonTypes.Command rs3 = PCRFModelProgram.GetRxMessageRule(RxCommonTypes.CmdStub.c15);
            Console.Out.WriteLine(" / " + rs3);

            Console.Out.Write("Before ReactOnEventRule(" + RxCommonTypes.PCRFEventPool.e2 + ")");

            // A second event on sid1 only passes through its status transition if the message
            // before it closed the first exchange.
            RxCommonTypes.Command rs4 = PCRFModelProgram.ReactOnEventRule(RxCommonTypes.SessionIdPool.sid1, RxCommonTypes.PCRFEventPool.e2);
            Console.Out.WriteLine(" / " + rs4);

            Console.Out.Write("Before GetRxMessageRule(" + RxCommonTypes.CmdStub.c15 + ")");
            RxCommonTypes.Command rs5 = PCRFModelProgram.GetRxMessageRule(RxCommonTypes.CmdStub.c15);
            Console.Out.WriteLine(" / " + rs5);

            Console.Out.Write("Before ReactOnEventRule(" + RxCommonTypes.PCRFEventPool.e1 + ")");

            RxCommonTypes.Command rs6 = PCRFModelProgram.ReactOnEventRule(RxCommonTypes.SessionIdPool.sid1, RxCommonTypes.PCRFEventPool.e1);
            Console.Out.WriteLine(" / " + rs6);

            Console.Out.Write("Before GetRxMessageRule(" + RxCommonTypes.CmdStub.c14 + ")");

            RxCommonTypes.Command rs7 = PCRFModelProgram.GetRxMessageRule(RxCommonTypes.CmdStub.c14);
            Console.Out.WriteLine(" / " + rs7);

            Console.Out.Write("Before GetRxMessageRule(" + RxCommonTypes.CmdStub.c16 + ")");

            RxCommonTypes.Command rs8 = PCRFModelProgram.GetRxMessageRule(RxCommonTypes.CmdStub.c16);
            Console.Out.WriteLine(" / " + rs8);

            Console.Out.Write("Before ReactOnEventRule(" + RxCommonTypes.AFEStub.e01 + ")");

            // The AF model has its own dictionary, so its sid1 session is independent of the PCRF
            // session with the same id.
            RxCommonTypes.Command rs9 = AFModelProgram.ReactOnEventRule(RxCommonTypes.SessionIdPool.sid1, RxCommonTypes.AFEStub.e01);
            Console.Out.WriteLine(" / " + rs9);

            Console.Out.Write("Before GetRxMessageRule(" + RxCommonTypes.CmdStub.c01 + ")");

            RxCommonTypes.Command rs10 = AFModelProgram.GetRxMessageRule(RxCommonTypes.CmdStub.c01);
            Console.Out.WriteLine(" / " + rs10);

            Console.Out.Write("Before ReactOnEventRule(" + RxCommonTypes.AFEStub.e10 + ")");

            // Follows the AF message above, whose status transition decides whether this second AF
            // event is accepted.
            RxCommonTypes.Command rs11 = AFModelProgram.ReactOnEventRule(RxCommonTypes.SessionIdPool.sid1, RxCommonTypes.AFEStub.e10);
            Console.Out.WriteLine(" / " + rs11);

            Console.Out.Write("Before GetRxMessageRule(" + RxCommonTypes.CmdStub.c04 + ")");

            // The last step depends on the status the preceding AF event left on sid1.
            RxCommonTypes.Command rs12 = AFModelProgram.GetRxMessageRule(RxCommonTypes.CmdStub.c04);
            Console.Out.WriteLine(" / " + rs12);
        }
    }
}
