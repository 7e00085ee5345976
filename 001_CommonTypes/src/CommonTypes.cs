/*
 * Models request and event values for a Diameter-style policy exchange between an AF and a PCRF,
 * built on the Microsoft.Modeling Sequence type. AVP values nest child AVPs in an items sequence,
 * and static builder methods assemble fixed AVP trees. Command holds a kind plus an ordered AVP
 * sequence whose first entry is the session id. CommandPool fills prebuilt commands with those
 * trees, and Command.ProcessAAR sorts an AAReq into a SessionKind by inspecting the AVP at index
 * 1, so the order in which AVPs are added decides the result. The stub structs map a small integer
 * to a pooled event or command in their ToString.
 */
using System;
using Microsoft.Modeling;

namespace RxCommonTypes {
    public enum AFEventKind { InitSn, ModfSn, TermSn };

    public enum PCRFEventKind {
        RulModFailure, IPCANSTermn, SvDFDesactn, SgPathStNotifn, IPCANTpChNotifn, AcNwChrgNotifn, UsageReporting
    }

    /// <summary>
    /// Pairs an event kind with the session kind it applies to; both are fixed at construction and
    /// can only be read afterwards.
    /// </summary>
    public struct AFEvent {
        private AFEventKind kind;
        private SessionKind skind;

        public AFEvent(AFEventKind k, SessionKind sk) {
            this.kind = k;
            this.skind = sk;
        }

        public AFEventKind Kind {
            get { return kind; }
        }

        public SessionKind SKind {
            get { return skind; }
        }

        /// <summary>
        /// Joins both enum names with a colon, e.g. ModfSn with SDCU gives "ModfSn:SDCU".
        /// </summary>
        public override string ToString() {
            return kind + ":" + skind;
        }
    }

    public struct PCRFEvent {
        private PCRFEventKind kind;

        public PCRFEvent(PCRFEventKind kind) {
            this.kind = kind;
        }
        public PCRFEventKind Kind {
            get { return kind; }
        }
        public override string ToString() {
            return "" + kind;
        }
    }

    /// <summary>
    /// Shared PCRF event values kept in public static fields, so any code can read or replace them.
    /// </summary>
    public class PCRFEventPool {
        public static PCRFEvent e1 = new PCRFEvent(PCRFEventKind.IPCANSTermn);
        public static PCRFEvent e2 = new PCRFEvent(PCRFEventKind.RulModFailure);
        public static PCRFEvent e3 = new PCRFEvent(PCRFEventKind.SvDFDesactn);
        public static PCRFEvent e4 = new PCRFEvent(PCRFEventKind.SgPathStNotifn);
        public static PCRFEvent e5 = new PCRFEvent(PCRFEventKind.IPCANTpChNotifn);
        public static PCRFEvent e6 = new PCRFEvent(PCRFEventKind.UsageReporting);

        /// <summary>
        /// Reassigns every field to the same value its initializer gives, which restores the pool
        /// after any field has been overwritten.
        /// </summary>
        public static void Init() {
            e1 = new PCRFEvent(PCRFEventKind.IPCANSTermn);
            e2 = new PCRFEvent(PCRFEventKind.RulModFailure);
            e3 = new PCRFEvent(PCRFEventKind.SvDFDesactn);
            e4 = new PCRFEvent(PCRFEventKind.SgPathStNotifn);
            e5 = new PCRFEvent(PCRFEventKind.IPCANTpChNotifn);
            e6 = new PCRFEvent(PCRFEventKind.UsageReporting);
        }
    }

    /// <summary>
    /// Fixed AF events, each combining an event kind with one session kind; unlike the PCRF pool,
    /// this class has no method that resets them.
    /// </summary>
    public class AFEventPool {
        public static AFEvent e01 = new AFEvent(AFEventKind.InitSn, SessionKind.Default);
        public static AFEvent e02 = new AFEvent(AFEventKind.InitSn, SessionKind.SDC);
        public static AFEvent e03 = new AFEvent(AFEventKind.InitSn, SessionKind.SDCU);
        public static AFEvent e04 = new AFEvent(AFEventKind.InitSn, SessionKind.SubSPS);
        public static AFEvent e05 = new AFEvent(AFEventKind.InitSn, SessionKind.PrvSPS);
        public static AFEvent e06 = new AFEvent(AFEventKind.ModfSn, SessionKind.Default);
        public static AFEvent e07 = new AFEvent(AFEventKind.ModfSn, SessionKind.SDC);
        public static AFEvent e08 = new AFEvent(AFEventKind.ModfSn, SessionKind.SDCU);
        public static AFEvent e09 = new AFEvent(AFEventKind.ModfSn, SessionKind.PrvSPS);
        public static AFEvent e10 = new AFEvent(AFEventKind.TermSn, SessionKind.Default);
    }

    /// <summary>
    /// Refers to an AFEventPool entry by number instead of holding the event itself; numbered
    /// values come from the static fields e01 to e10, and a default value has n equal to 0.
    /// </summary>
    public struct AFEStub {
        public int n;
        private AFEStub(int v) {
            this.n = v;
        }
        public static AFEStub e01 = new AFEStub(1);
        public static AFEStub e02 = new AFEStub(2);
        public static AFEStub e03 = new AFEStub(3);
        public static AFEStub e04 = new AFEStub(4);
        public static AFEStub e05 = new AFEStub(5);
        public static AFEStub e06 = new AFEStub(6);
        public static AFEStub e07 = new AFEStub(7);
        public static AFEStub e08 = new AFEStub(8);
        public static AFEStub e09 = new AFEStub(9);
        public static AFEStub e10 = new AFEStub(10);

        /// <summary>
        /// Looks up the numbered pool entry at call time, so a replaced pool field shows its
        /// current value; 3 gives "InitSn:SDCU", while 0 or any number outside 1 to 10 gives
        /// "Null".
        /// </summary>
        public override string ToString() {
            switch (n) {
                case 1: return AFEventPool.e01.ToString();
                case 2: return AFEventPool.e02.ToString();
                case 3: return AFEventPool.e03.ToString();
                case 4: return AFEventPool.e04.ToString();
                case 5: return AFEventPool.e05.ToString();
                case 6: return AFEventPool.e06.ToString();
                case 7: return AFEventPool.e07.ToString();
                case 8: return AFEventPool.e08.ToString();
                case 9: return AFEventPool.e09.ToString();
                case 10: return AFEventPool.e10.ToString();
                default: return "Null";
            }
        }
    }

    /// <summary>
    /// Specific-action values are kept as strings because they are stored in, and compared against,
    /// AVP Data, which is a string.
    /// </summary>
    public class SpecActionKinds {
        public static string LOSS_OF_BEARER = "2";
        public static string IPCAN_CHANGE = "6";
        public static string FAILED_RES_ALLOC = "9";
        public static string USAGE_REPORT = "11";
    }

    /// <summary>
    /// One attribute-value pair: a numeric code, a string payload and child AVPs in items, which
    /// lets grouped AVPs such as media component descriptions hold their parts.
    /// </summary>
    public struct AVP {
        public static uint SessionIDCode = 263;
        public static uint ResultCodeCode = 268;
        public static uint FlowNumberCode = 509;
        public static uint FlowsCode = 510;
        public static uint SpecificActionCode = 513;
        public static uint MediaComponentDescCode = 517;
        public static uint MediaComponentNumberCode = 518;
        public static uint SponsoredConnDataCode = 530;
        public static string FlowUsage_AFSignalling = "AF_SIGNALLING";
        public static string FlowUsage_RTCP = "RTCP";
        public static string FlowNumber_0 = "0";
        /// <summary>
        /// Shared by every call to getNewSessionIdAVP and never reset here, so ids keep rising
        /// across calls.
        /// </summary>
        private static uint sessionIdCounter = 0;
        private uint code;
        private String data;

        public uint Code {
            get { return code; }
        }
        /// <summary>
        /// Nested AVPs in insertion order; ProcessAAR reads children by position, so builders must
        /// keep the order in which they add them.
        /// </summary>
        public Sequence<AVP> items;
        public AVP(uint code, String d) {
            this.code = code;
            this.data = d;
            items = new Sequence<AVP>();
        }
        /// <summary>
        /// The post-increment uses the current counter before bumping it: the first call ends in
        /// ";0;0", the second in ";0;1".
        /// </summary>
        public static AVP getNewSessionIdAVP() {
            return getSessionIdAVP("node.domain.org;" + 0 + ";" + (sessionIdCounter++));
        }
        public static AVP getSessionIdAVP(String sid) {
            return new AVP(SessionIDCode, sid);
        }
        public static AVP getSpecActionAVP(String d) {
            return new AVP(SpecificActionCode, d);
        }
        public static AVP getSuccessResultAVP() {
            return new AVP(ResultCodeCode, "DIAMETER_SUCCESS");
        }

        /// <summary>
        /// The result of Add is assigned back to items because Add yields a new sequence; s is a
        /// local struct that is returned by value.
        /// </summary>
        public static AVP getSCDAVP() {
            AVP s = new AVP(SponsoredConnDataCode, "");
            s.items = s.items.Add(new AVP(531, "sponsor"));
            s.items = s.items.Add(new AVP(532, "provider"));
            return s;
        }

        /// <summary>
        /// Same two children as getSCDAVP plus a third empty-valued child; ProcessAAR checks only
        /// the outer code, so either shape sorts as SDC when placed at index 1.
        /// </summary>
        public static AVP getSCDUReqAVP() {
            AVP s = new AVP(SponsoredConnDataCode, "");
            s.items = s.items.Add(new AVP(531, "sponsor"));
            s.items = s.items.Add(new AVP(532, "provider"));
            s.items = s.items.Add(new AVP(431, ""));
            return s;
        }

        public static AVP getSCDURepAVP() {
            AVP s = new AVP(SponsoredConnDataCode, "");
            s.items = s.items.Add(new AVP(531, "sponsor"));
            s.items = s.items.Add(new AVP(532, "provider"));
            s.items = s.items.Add(new AVP(446, ""));
            return s;
        }

        /// <summary>
        /// Children are a media component number at index 0 and a flow AVP at index 1, whose own
        /// children are the flow number at 0 and the flow usage at 1. ProcessAAR reads exactly
        /// these positions, so this tree gives SubSPS: the flow number is "0" and the usage is AF
        /// signalling.
        /// </summary>
        public static AVP getMCDforSPSAVP() {
            AVP m = new AVP(MediaComponentDescCode, "");
            m.items = m.items.Add(new AVP(MediaComponentNumberCode, "0"));
            AVP f = new AVP(519, "");
            f.items = f.items.Add(new AVP(FlowNumberCode, FlowNumber_0));
            f.items = f.items.Add(new AVP(512, FlowUsage_AFSignalling));
            m.items = m.items.Add(f);
            return m;
        }
        /// <summary>
        /// Same positions as the SPS builder but with flow number "1", so ProcessAAR yields PrvSPS;
        /// the two extra flow children sit after index 1 and are not inspected.
        /// </summary>
        public static AVP getMCDforSFIPAVP() {
            AVP m = new AVP(MediaComponentDescCode, "");
            m.items = m.items.Add(new AVP(MediaComponentNumberCode, "0"));
            AVP f = new AVP(519, "");
            f.items = f.items.Add(new AVP(FlowNumberCode, "1"));
            f.items = f.items.Add(new AVP(512, FlowUsage_AFSignalling));
            f.items = f.items.Add(new AVP(511, "ENABLED"));
            f.items = f.items.Add(new AVP(529, "SIP"));
            m.items = m.items.Add(f);
            return m;
        }
        /// <summary>
        /// Same layout with RTCP as the flow usage at index 1, which ProcessAAR maps to IPFlMan
        /// whatever the flow number.
        /// </summary>
        public static AVP getMCDforIPFlMan() {
            AVP m = new AVP(MediaComponentDescCode, "");
            m.items = m.items.Add(new AVP(MediaComponentNumberCode, "0"));
            AVP f = new AVP(519, "");
            f.items = f.items.Add(new AVP(FlowNumberCode, FlowNumber_0));
            f.items = f.items.Add(new AVP(512, FlowUsage_RTCP));
            m.items = m.items.Add(f);
            return m;
        }

        /// <summary>
        /// A flat pair of media component number and flow number, both "0", with no nested flow
        /// AVP.
        /// </summary>
        public static AVP getFlowsAVP() {
            AVP f = new AVP(FlowsCode, "");
            f.items = f.items.Add(new AVP(MediaComponentNumberCode, "0"));
            f.items = f.items.Add(new AVP(FlowNumberCode, "0"));
            return f;
        }

        public String Data {
            get { return data; }
        }

        /// <summary>
        /// Prints only the payload, with null shown as empty, so a session id AVP prints as the id
        /// itself.
        /// </summary>
        public override String ToString() {
            return (data == null ? "" : data);
        }
    }

    public enum CommandKind {
        AAReq, AAAns, RAReq, RAAns, STReq, STAns, ASReq, ASAns, Null
    }

    public enum SessionKind {
        Default, SDC, SDCU, SubSPS, PrvSPS, IPCTChg, IPFlMan
    }

    /// <summary>
    /// A message of a given kind with its AVPs; index 0 is expected to hold the session id, which
    /// ToString and GetSessionId read, and index 1 holds the AVP that ProcessAAR inspects.
    /// </summary>
    public struct Command {
        private CommandKind kind;
        public Sequence<AVP> avps;

        /// <summary>
        /// Built once by the static constructor with kind Null and session id "0", then handed out
        /// by GetNullCommand.
        /// </summary>
        private static Command nullComand;

        static Command() {
            nullComand = new Command(CommandKind.Null);
            nullComand.avps = nullComand.avps.Add(AVP.getSessionIdAVP("0"));
        }

        public static Command GetNullCommand() {
            return nullComand;
        }

        public Command(CommandKind kind) {
            this.kind = kind;
            this.avps = new Sequence<AVP>();
        }

        public CommandKind Kind {
            get { return kind; }
        }
        /// <summary>
        /// Appends the first AVP and, for AAReq only, the resulting session kind: cmd10 prints
        /// "AAReq:a:SDC", cmd01 prints "AAAns:a", and an AAReq with no AVPs prints "AAReq:Default".
        /// </summary>
        public override string ToString() {
            return kind + ((avps.Count > 0) ? ":" + avps[0] : "")
            + ((kind == CommandKind.AAReq) ? ":" + ProcessAAR(this) : "");
        }
        /// <summary>
        /// Two commands are equal when their kinds match and their AVP sequences compare equal
        /// under the Sequence Equals; any non-Command argument, including null, gives false.
        /// </summary>
        public override bool Equals(object obj) {
            if (!(obj is Command)) return false;
            Command c = (Command)obj;
            return (c.kind == kind && c.avps.Equals(avps));
        }
        /// <summary>
        /// Combines the same two parts that Equals compares, so commands equal under Equals get the
        /// same hash as long as equal sequences hash alike.
        /// </summary>
        public override int GetHashCode() {
            return kind.GetHashCode() + 7 * avps.GetHashCode();
        }

        /// <summary>
        /// Only the AVP at index 1 decides the result; later AVPs are ignored, and a command with
        /// fewer than two AVPs stays Default. The checks run in order, so a specific-action AVP at
        /// index 1 decides the result before any code-based check.
        /// </summary>
        public static SessionKind ProcessAAR(Command cmd) {
            SessionKind sk = SessionKind.Default;
            AVP a;
            AVP f;
            if (cmd.avps.Count > 1) {
                // Matches on both code and payload: a specific-action AVP with a value other than
                // the usage-report or IP-CAN change strings falls through every branch and leaves
                // Default.
                if (cmd.avps[1].Code == AVP.SpecificActionCode && cmd.avps[1].Data.Equals(SpecActionKinds.USAGE_REPORT)) {

                    sk = SessionKind.SDCU;

                } else if (cmd.avps[1].Code == AVP.SpecificActionCode && cmd.avps[1].Data.Equals(SpecActionKinds.IPCAN_CHANGE)) {

                    sk = SessionKind.IPCTChg;

                } else if (cmd.avps[1].Code == AVP.SponsoredConnDataCode) {

                    sk = SessionKind.SDC;

                } else if (cmd.avps[1].Code == AVP.MediaComponentDescCode && cmd.avps[1].items.Count > 1 && cmd.avps[1].items[1].items.Count > 1) {

                    // The two count checks above make sure items[1] and its child at index 1 exist
                    // before this read; a holds the flow usage, and f below holds the flow number.
                    a = cmd.avps[1].items[1].items[1];
                    if (a.Data.Equals(AVP.FlowUsage_AFSignalling)) {
                        f = cmd.avps[1].items[1].items[0];
                        // Flow number "0" means SubSPS and anything else means PrvSPS, e.g.
                        // getMCDforSFIPAVP has "1" and yields PrvSPS; a usage that is neither AF
                        // signalling nor RTCP leaves Default.
                        if (f.Data.Equals(AVP.FlowNumber_0))
                            sk = SessionKind.SubSPS;
                        else
                            sk = SessionKind.PrvSPS;
                    } else if (a.Data.Equals(AVP.FlowUsage_RTCP)) {
                        sk = SessionKind.IPFlMan;
                    }
                }
            }
            return sk;
        }

        /// <summary>
        /// Returns the payload of the first AVP, taken to be the session id, or null for a command
        /// with no AVPs.
        /// </summary>
        public static String GetSessionId(Command cmd) {
            if (cmd.avps.Count > 0) return cmd.avps[0].Data;
            return null;
        }
    }

    /// <summary>
    /// Session id strings shared by the command pool, so commands of one session carry equal id
    /// AVPs.
    /// </summary>
    public class SessionIdPool {
        public static String sid1 = "a";
        public static String sid2 = "b";
        public static String sid3 = "c";
    }

    /// <summary>
    /// Prebuilt commands; the field initializers create them with empty AVP lists, and the static
    /// constructor then fills them.
    /// </summary>
    public class CommandPool {
        public static Command cmd01 = new Command(CommandKind.AAAns);
        public static Command cmd02 = new Command(CommandKind.RAReq);
        public static Command cmd03 = new Command(CommandKind.ASReq);
        public static Command cmd04 = new Command(CommandKind.STAns);
        public static Command cmd05 = new Command(CommandKind.AAAns);
        public static Command cmd06 = new Command(CommandKind.STAns);
        public static Command cmd07 = new Command(CommandKind.AAReq);
        public static Command cmd08 = new Command(CommandKind.AAReq);
        public static Command cmd09 = new Command(CommandKind.AAReq);
        public static Command cmd10 = new Command(CommandKind.AAReq);
        public static Command cmd11 = new Command(CommandKind.AAReq);
        public static Command cmd12 = new Command(CommandKind.AAReq);
        public static Command cmd13 = new Command(CommandKind.AAReq);
        public static Command cmd14 = new Command(CommandKind.ASAns);
        public static Command cmd15 = new Command(CommandKind.RAAns);
        public static Command cmd16 = new Command(CommandKind.STReq);
        public static Command cmd17 = new Command(CommandKind.AAReq);
        public static Command cmd18 = new Command(CommandKind.STReq);

        /// <summary>
        /// Each command first gets its session id, so that AVP lands at index 0; the extra AVPs
        /// below are added afterwards and land at index 1, where ProcessAAR looks. Reordering these
        /// statements would change the result.
        /// </summary>
        static CommandPool() {
            cmd01.avps = cmd01.avps.Add(AVP.getSessionIdAVP(SessionIdPool.sid1));
            cmd02.avps = cmd02.avps.Add(AVP.getSessionIdAVP(SessionIdPool.sid1));
            cmd03.avps = cmd03.avps.Add(AVP.getSessionIdAVP(SessionIdPool.sid1));
            cmd04.avps = cmd04.avps.Add(AVP.getSessionIdAVP(SessionIdPool.sid1));
            cmd05.avps = cmd05.avps.Add(AVP.getSessionIdAVP(SessionIdPool.sid2));
            cmd06.avps = cmd06.avps.Add(AVP.getSessionIdAVP(SessionIdPool.sid2));
            cmd07.avps = cmd07.avps.Add(AVP.getSessionIdAVP(SessionIdPool.sid1));
            cmd08.avps = cmd08.avps.Add(AVP.getSessionIdAVP(SessionIdPool.sid1));
            cmd09.avps = cmd09.avps.Add(AVP.getSessionIdAVP(SessionIdPool.sid1));
            cmd10.avps = cmd10.avps.Add(AVP.getSessionIdAVP(SessionIdPool.sid1));
            cmd11.avps = cmd11.avps.Add(AVP.getSessionIdAVP(SessionIdPool.sid1));
            cmd12.avps = cmd12.avps.Add(AVP.getSessionIdAVP(SessionIdPool.sid1));
            cmd13.avps = cmd13.avps.Add(AVP.getSessionIdAVP(SessionIdPool.sid1));
            cmd14.avps = cmd14.avps.Add(AVP.getSessionIdAVP(SessionIdPool.sid1));
            cmd15.avps = cmd15.avps.Add(AVP.getSessionIdAVP(SessionIdPool.sid1));
            cmd16.avps = cmd16.avps.Add(AVP.getSessionIdAVP(SessionIdPool.sid1));
            cmd17.avps = cmd17.avps.Add(AVP.getSessionIdAVP(SessionIdPool.sid2));
            cmd18.avps = cmd18.avps.Add(AVP.getSessionIdAVP(SessionIdPool.sid2));
            // Resulting kinds: cmd08 IPCTChg, cmd11 SDCU, cmd10 SDC, cmd09 IPFlMan, cmd12 SubSPS
            // and cmd13 PrvSPS; cmd07 and cmd17 hold only the id and stay Default.
            cmd08.avps = cmd08.avps.Add(AVP.getSpecActionAVP(SpecActionKinds.IPCAN_CHANGE));
            cmd11.avps = cmd11.avps.Add(AVP.getSpecActionAVP(SpecActionKinds.USAGE_REPORT));
            // Goes to index 2 because the specific action was added first, so ProcessAAR sees the
            // usage-report action and returns SDCU rather than SDC.
            cmd11.avps = cmd11.avps.Add(AVP.getSCDUReqAVP());
            cmd10.avps = cmd10.avps.Add(AVP.getSCDAVP());
            cmd09.avps = cmd09.avps.Add(AVP.getMCDforIPFlMan());
            cmd12.avps = cmd12.avps.Add(AVP.getMCDforSPSAVP());
            cmd13.avps = cmd13.avps.Add(AVP.getMCDforSFIPAVP());
        }
    }

    /// <summary>
    /// Numbered reference into CommandPool, built like AFEStub: numbered values come from c01 to
    /// c18, and a default value has n equal to 0.
    /// </summary>
    public struct CmdStub {
        public int n;
        private CmdStub(int v) {
            this.n = v;
        }
        public static CmdStub c01 = new CmdStub(1);
        public static CmdStub c02 = new CmdStub(2);
        public static CmdStub c03 = new CmdStub(3);
        public static CmdStub c04 = new CmdStub(4);
        public static CmdStub c05 = new CmdStub(5);
        public static CmdStub c06 = new CmdStub(6);
        public static CmdStub c07 = new CmdStub(7);
        public static CmdStub c08 = new CmdStub(8);
        public static CmdStub c09 = new CmdStub(9);
        public static CmdStub c10 = new CmdStub(10);
        public static CmdStub c11 = new CmdStub(11);
        public static CmdStub c12 = new CmdStub(12);
        public static CmdStub c13 = new CmdStub(13);
        public static CmdStub c14 = new CmdStub(14);
        public static CmdStub c15 = new CmdStub(15);
        public static CmdStub c16 = new CmdStub(16);
        public static CmdStub c17 = new CmdStub(17);
        public static CmdStub c18 = new CmdStub(18);
        /// <summary>
        /// Formats the pool command at call time; 8 gives "AAReq:a:IPCTChg", and any unmatched
        /// number gives "Null".
        /// </summary>
        public override string ToString() {
            switch (n) {
                case 1: return CommandPool.cmd01.ToString();
                case 2: return CommandPool.cmd02.ToString();
                case 3: return CommandPool.cmd03.ToString();
                case 4: return CommandPool.cmd04.ToString();
                case 5: return CommandPool.cmd05.ToString();
                case 6: return CommandPool.cmd06.ToString();
                case 7: return CommandPool.cmd07.ToString();
                case 8: return CommandPool.cmd08.ToString();
                case 9: return CommandPool.cmd09.ToString();
                case 10: return CommandPool.cmd10.ToString();
                case 11: return CommandPool.cmd11.ToString();
                case 12: return CommandPool.cmd12.ToString();
                case 13: return CommandPool.cmd13.ToString();
                case 14: return CommandPool.cmd14.ToString();
                case 15: return CommandPool.cmd15.ToString();
                case 16: return CommandPool.cmd16.ToString();
                case 17: return CommandPool.cmd17.ToString();
                case 18: return CommandPool.cmd18.ToString();
                default: return "Null";
            }
        }
    }
}
