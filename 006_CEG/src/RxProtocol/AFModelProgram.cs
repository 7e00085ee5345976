/*
 * Models the AF side of the Rx exchange as a state machine over sessions held in one static
 * dictionary keyed by session id. ReactOnEventRule handles local events. An init event creates the
 * entry and emits an AAReq, a modify event marks it ModificationStarted and emits an AAReq, and a
 * terminate event marks it TerminationStarted and emits an STReq. GetRxMessageRule takes a pooled
 * incoming command, accepts it only if it fits the session's status, then moves the status and
 * returns an answer or the null command. So for any session id the init event must come first, and
 * the STAns that ends termination removes the entry.
 */
using System;
using System.Collections.Generic;

namespace RxProtocol
{
    /// <summary>
    /// Lifecycle: Initiated, then Normal after AAAns; from Normal, ModificationStarted (back to
    /// Normal on AAAns), TerminationStarted (removed on STAns) or Aborted (then only a terminate
    /// event is accepted).
    /// </summary>
    enum AFSessionStatus { Normal, Initiated, ModificationStarted, TerminationStarted, Aborted }
    /// <summary>
    /// Entries are created only by the init event, before any AAAns has arrived, so they start
    /// Initiated with kind Default until the event's session kind is recorded.
    /// </summary>
    class AFSessionData
    {
        public AFSessionStatus status = AFSessionStatus.Initiated;
        public RxCommonTypes.SessionKind kind=RxCommonTypes.SessionKind.Default;
    }

    #region ModelProgram
    [Microsoft.Modeling.TypeBinding("RxProtocol.Sample.AF")]
    class AFModelProgram
    {
        /// <summary>
        /// Static, so state persists across every rule call in the process and each call sees what
        /// earlier calls left behind.
        /// </summary>
        static IDictionary<string, AFSessionData> sessions = new Dictionary<string, AFSessionData>();

        [Microsoft.Modeling.Rule(Action = "GetRxMessage(c)/result")]
        public static RxCommonTypes.Command GetRxMessageRule( RxCommonTypes.CmdStub c)
        {
            // Placeholder only; the switch below always assigns cc, sending stub numbers 1 to 12
            // to cmd01..cmd12 and any other number, such as 0 or 13, to cmd01.
            RxCommonTypes.Command cc=RxCommonTypes.CommandPool.cmd01;
            switch (c.n)
            {
                case 1: cc = RxCommonTypes.CommandPool.cmd01; break;
                case 2: cc = RxCommonTypes.CommandPool.cmd02; break;
                case 3: cc = RxCommonTypes.CommandPool.cmd03; break;
                case 4: cc = RxCommonTypes.CommandPool.cmd04; break;
                case 5: cc = RxCommonTypes.CommandPool.cmd05; break;
                case 6: cc = RxCommonTypes.CommandPool.cmd06; break;
                case 7: cc = RxCommonTypes.CommandPool.cmd07; break;
                case 8: cc = RxCommonTypes.CommandPool.cmd08; break;
                case 9: cc = RxCommonTypes.CommandPool.cmd09; break;
                case 10: cc = RxCommonTypes.CommandPool.cmd10; break;
                case 11: cc = RxCommonTypes.CommandPool.cmd11; break;
                case 12: cc = RxCommonTypes.CommandPool.cmd12; break;
                default: cc = RxCommonTypes.CommandPool.cmd01; break;
            }

            // Stays the null command for AAAns and STAns, which the AF only absorbs and does not
            // answer.
            RxCommonTypes.Command rs = RxCommonTypes.Command.GetNullCommand();

            String sid = RxCommonTypes.Command.GetSessionId(cc);

            // The command is only accepted for a session that already exists, so the init event
            // for this id must have run first.
            Microsoft.Modeling.Condition.IsTrue(sessions.ContainsKey(sid));

            AFSessionData s = sessions[sid];

            #region Check status
            // Allowed pairs: AAAns while Initiated or ModificationStarted, RAReq or ASReq while
            // Normal, STAns while TerminationStarted. In Aborted no incoming command matches.
            Microsoft.Modeling.Condition.IsTrue(
                cc.Kind == RxCommonTypes.CommandKind.AAAns && (s.status == AFSessionStatus.Initiated || s.status==AFSessionStatus.ModificationStarted)
                || cc.Kind == RxCommonTypes.CommandKind.RAReq && s.status == AFSessionStatus.Normal
                || cc.Kind == RxCommonTypes.CommandKind.ASReq && s.status == AFSessionStatus.Normal
                || cc.Kind == RxCommonTypes.CommandKind.STAns && s.status == AFSessionStatus.TerminationStarted
            );
            #endregion
            #region Calculate reaction
            switch (cc.Kind)
            {
                case RxCommonTypes.CommandKind.AAAns: 
                    Microsoft.Modeling.Requirement.Capture("AF 4.4.1/28;4.4.2/10");
                    // Completes both the initial and the modification handshake, so the session
                    // can take a new modify or terminate event.
                    s.status = AFSessionStatus.Normal; 
                    break;
                case RxCommonTypes.CommandKind.RAReq: 
                    Microsoft.Modeling.Requirement.Capture("AF 4.4.3/6;4.4.6.2/3;4.4.6.3/3;4.4.6.6/7");
                    // A re-auth request only gets an RAAns echoing the session id; status and kind
                    // stay as they are.
                    rs = new RxCommonTypes.Command(RxCommonTypes.CommandKind.RAAns);
                    rs.avps = rs.avps.Add(RxCommonTypes.AVP.getSessionIdAVP(sid));
                    break;
                case RxCommonTypes.CommandKind.ASReq: 
                    Microsoft.Modeling.Requirement.Capture("AF 4.4.6.1/2;4.4.6.2/5");
                    // Aborted blocks further incoming commands and modify events; only the
                    // terminate event, which accepts Aborted, moves on from here.
                    s.status = AFSessionStatus.Aborted; 
                    rs = new RxCommonTypes.Command(RxCommonTypes.CommandKind.ASAns);
                    rs.avps = rs.avps.Add(RxCommonTypes.AVP.getSessionIdAVP(sid));
                    break;
                case RxCommonTypes.CommandKind.STAns: 
                    Microsoft.Modeling.Requirement.Capture("AF 4.4.4/4;4.4.5/5;4.4.5a/5");
                    // After removal any later command for this id fails the existence check, while
                    // a new init event may reuse the id.
                    sessions.Remove(sid); 
                    break;
            }

            #endregion
            return rs;
        }


        [Microsoft.Modeling.Rule(Action = "ReactOnEvent(sid, s)/result")]
        public static RxCommonTypes.Command ReactOnEventRule(string sid, RxCommonTypes.AFEStub s )
        {
            // The switch assigns e on every path: stub numbers 1 to 10 pick e01..e10, and anything
            // else falls back to e01.
            RxCommonTypes.AFEvent e ;
            switch (s.n)
            {
                case 1: e = RxCommonTypes.AFEventPool.e01; break;
                case 2: e = RxCommonTypes.AFEventPool.e02; break;
                case 3: e = RxCommonTypes.AFEventPool.e03; break;
                case 4: e = RxCommonTypes.AFEventPool.e04; break;
                case 5: e = RxCommonTypes.AFEventPool.e05; break;
                case 6: e = RxCommonTypes.AFEventPool.e06; break;
                case 7: e = RxCommonTypes.AFEventPool.e07; break;
                case 8: e = RxCommonTypes.AFEventPool.e08; break;
                case 9: e = RxCommonTypes.AFEventPool.e09; break;
                case 10: e = RxCommonTypes.AFEventPool.e10; break;
                default: e = RxCommonTypes.AFEventPool.e01; break;
            }

            // Returned as is if the event kind matches none of the cases below.
            RxCommonTypes.Command rs = RxCommonTypes.Command.GetNullCommand();
            
            AFSessionData r;

            switch(e.Kind)
            {
                case RxCommonTypes.AFEventKind.InitSn:
                    // Init is only allowed for an id not yet in use, so a second init for a live
                    // session is rejected.
                    Microsoft.Modeling.Condition.IsFalse(sessions.ContainsKey(sid));                                       

                    r = new AFSessionData();
                    sessions.Add(sid, r);

                    // Every initial request carries the session id AVP, and the session kind then
                    // decides which further AVPs are appended.
                    rs = new RxCommonTypes.Command(RxCommonTypes.CommandKind.AAReq);
                    rs.avps = rs.avps.Add(RxCommonTypes.AVP.getSessionIdAVP(sid));

                    // Each handled kind appends its own AVPs and records that kind on the entry.
                    // Any other kind keeps Default.
                    switch (e.SKind)
                    {
                        case RxCommonTypes.SessionKind.SDC: 
                            Microsoft.Modeling.Requirement.Capture("AF 4.4.1/10"); 
                            rs.avps=rs.avps.Add(RxCommonTypes.AVP.getSCDAVP());
                            r.kind = RxCommonTypes.SessionKind.SDC; 
                            break;
                        case RxCommonTypes.SessionKind.SDCU: 
                            Microsoft.Modeling.Requirement.Capture("AF 4.4.1/12"); 
                            rs.avps=rs.avps.Add(RxCommonTypes.AVP.getSpecActionAVP(RxCommonTypes.SpecActionKinds.USAGE_REPORT)); 
                            rs.avps = rs.avps.Add(RxCommonTypes.AVP.getSCDUReqAVP());
                            r.kind = RxCommonTypes.SessionKind.SDCU; 
                            break;
                        case RxCommonTypes.SessionKind.SubSPS: 
                            Microsoft.Modeling.Requirement.Capture("AF 4.4.5/1-2"); 
                            rs.avps = rs.avps.Add(RxCommonTypes.AVP.getMCDforSPSAVP());
                            rs.avps = rs.avps.Add(RxCommonTypes.AVP.getSpecActionAVP(RxCommonTypes.SpecActionKinds.LOSS_OF_BEARER));
                            r.kind = RxCommonTypes.SessionKind.SubSPS; 
                            break;
                        case RxCommonTypes.SessionKind.PrvSPS: 
                            Microsoft.Modeling.Requirement.Capture("AF 4.4.5a/2"); 
                            rs.avps = rs.avps.Add(RxCommonTypes.AVP.getMCDforSFIPAVP());
                            rs.avps = rs.avps.Add(RxCommonTypes.AVP.getSpecActionAVP(RxCommonTypes.SpecActionKinds.LOSS_OF_BEARER));
                            r.kind = RxCommonTypes.SessionKind.PrvSPS; 
                            break;
                        default: Microsoft.Modeling.Requirement.Capture("AF 4.4.1/1"); break;
                    }
                    break;
                case RxCommonTypes.AFEventKind.ModfSn:
                    // Modification needs an existing session that is in Normal status, not
                    // mid-handshake, aborted or terminating.
                    Microsoft.Modeling.Condition.IsTrue(sessions.ContainsKey(sid));
                    
                    r = sessions[sid];

                    Microsoft.Modeling.Condition.IsTrue(r.status == AFSessionStatus.Normal);
                    // A Default, SDC or SDCU session may not be turned into SubSPS or PrvSPS.
                    Microsoft.Modeling.Condition.IsFalse((r.kind == RxCommonTypes.SessionKind.Default || r.kind == RxCommonTypes.SessionKind.SDC || r.kind==RxCommonTypes.SessionKind.SDCU) && (e.SKind == RxCommonTypes.SessionKind.SubSPS || e.SKind == RxCommonTypes.SessionKind.PrvSPS));
                    // Once a session is SubSPS or PrvSPS it may not be modified to Default, SDC,
                    // SDCU or SubSPS. Together with the previous check, an SPS session can only
                    // move on as PrvSPS.
                    Microsoft.Modeling.Condition.IsFalse((e.SKind == RxCommonTypes.SessionKind.Default || e.SKind == RxCommonTypes.SessionKind.SDC || e.SKind == RxCommonTypes.SessionKind.SDCU || e.SKind == RxCommonTypes.SessionKind.SubSPS) && (r.kind == RxCommonTypes.SessionKind.SubSPS || r.kind == RxCommonTypes.SessionKind.PrvSPS));

                    // Set before the request goes out, so the matching AAAns is what returns the
                    // session to Normal.
                    r.status = AFSessionStatus.ModificationStarted;


                    rs = new RxCommonTypes.Command(RxCommonTypes.CommandKind.AAReq);
                    rs.avps = rs.avps.Add(RxCommonTypes.AVP.getSessionIdAVP(sid));

                    // Kinds without a case, such as Default, reach the default branch and keep the
                    // stored kind. For example, a Default modification of an SDC session leaves it
                    // SDC.
                    switch (e.SKind)
                    {                        
                        case RxCommonTypes.SessionKind.SDC: 
                            Microsoft.Modeling.Requirement.Capture("AF 4.4.2/5"); 
                            rs.avps = rs.avps.Add(RxCommonTypes.AVP.getSCDAVP());
                            r.kind = RxCommonTypes.SessionKind.SDC; 
                            break;
                        case RxCommonTypes.SessionKind.SDCU:
                            Microsoft.Modeling.Requirement.Capture("AF 4.4.2/6"); 
                            rs.avps = rs.avps.Add(RxCommonTypes.AVP.getSpecActionAVP(RxCommonTypes.SpecActionKinds.USAGE_REPORT)); 
                            rs.avps = rs.avps.Add(RxCommonTypes.AVP.getSCDUReqAVP());
                            r.kind = RxCommonTypes.SessionKind.SDCU; 
                            break;
                        case RxCommonTypes.SessionKind.PrvSPS: 
                            Microsoft.Modeling.Requirement.Capture("AF 4.4.5a/1-2m"); 
                            rs.avps = rs.avps.Add(RxCommonTypes.AVP.getMCDforSFIPAVP());
                            rs.avps = rs.avps.Add(RxCommonTypes.AVP.getSpecActionAVP(RxCommonTypes.SpecActionKinds.LOSS_OF_BEARER));
                            r.kind = RxCommonTypes.SessionKind.PrvSPS; 
                            break;
                        default: Microsoft.Modeling.Requirement.Capture("AF 4.4.2/1"); break;
                    }                    
                    break;                
                case RxCommonTypes.AFEventKind.TermSn:
                    Microsoft.Modeling.Condition.IsTrue(sessions.ContainsKey(sid));

                    r = sessions[sid];

                    // Termination starts from Normal or from Aborted, the latter reached after an
                    // ASReq.
                    Microsoft.Modeling.Condition.IsTrue(r.status == AFSessionStatus.Normal || r.status==AFSessionStatus.Aborted);
                    Microsoft.Modeling.Requirement.Capture("AF 4.4.4/1");
                    r.status = AFSessionStatus.TerminationStarted;

                    // The STReq is answered later by an STAns, which removes the entry in
                    // GetRxMessageRule.
                    rs = new RxCommonTypes.Command(RxCommonTypes.CommandKind.STReq);
                    rs.avps = rs.avps.Add(RxCommonTypes.AVP.getSessionIdAVP(sid));
                    break;
            }
            return rs;
        }        
    }
    #endregion
}
