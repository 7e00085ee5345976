/*
 * Two classes map a CmdStub, or a session ID with an event, to a Command; every method ignores its
 * arguments and returns Command.GetNullCommand().
 */
using RxCommonTypes;

namespace RxProtocol.Sample
{
    public class PCRF
    {
        public static Command GetRxMessage(CmdStub c)
        {
            return Command.GetNullCommand();
        }

        public static Command ReactOnEvent(string sessionId, PCRFEvent e)
        {
            return Command.GetNullCommand();
        }
    }

    public class AF
    {
        public static Command GetRxMessage(CmdStub c)
        {
            return Command.GetNullCommand();
        }

        /// <summary>
        /// Takes an AFEStub where PCRF.ReactOnEvent takes a PCRFEvent.
        /// </summary>
        public static Command ReactOnEvent(string sessionId, AFEStub e)
        {
            return Command.GetNullCommand();
        }
    }
}
