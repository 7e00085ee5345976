/*
 * Models the PCRF side of the Rx exchange, keeping per-session status and kind in one static
 * dictionary keyed by session id. GetRxMessageRule takes a pooled incoming command. For an unknown
 * id it accepts only an AAReq, creates the session from the kind ProcessAAR derives, and answers
 * with session id and success-result AVPs. For a known id it checks the command against the
 * status, then handles it: an AAReq modification under kind restrictions, termination with
 * removal, or an answer that closes a PCRF-started exchange. ReactOnEventRule turns PCRF-side
 * events into ASReq or RAReq and sets a pending status that only the matching ASAns or RAAns later
 * resolves. The static constructor initialises the event pool before the class is first used.
 */
using System;
using System.Collections.Generic;

namespace RxProtocol
{
    /// <summary>
    /// AbortionStarted waits for ASAns and then becomes Aborted. ReAuthRequested waits for RAAns
    /// and then becomes Normal again.
    /// </summary>
    enum PCRFSessionStatus { Normal, AbortionStarted, Aborted, ReAuthRequested }
    class PCRFSessionData
    {
        /// <summary>
        /// The PCRF creates a session on the first AAReq and answers it at once, so entries start
        /// directly in Normal.
        /// </summary>
        public PCRFSessionStatus status=PCRFSessionStatus.Normal;
        public RxCommonTypes.SessionKind kind=RxCommonTypes.SessionKind.Default;
    }

    #region ModelProgram
    [Microsoft.Modeling.TypeBinding("RxProtocol.Sample.PCRF")]
    class PCRFModelProgram
    {
        /// <summary>
        /// Static, so every rule call shares and mutates the same session table for the life of the
        /// process.
        /// </summary>
        static IDictionary<string, PCRFSessionData> sessions = new Dictionary<string, PCRFSessionData>();

        /// <summary>
        /// Runs once, before the first access to this class's static members, so the event pool is
        /// initialised before either rule runs.
        /// </summary>
        static PCRFModelProgram()
        {
            RxCommonTypes.PCRFEventPool.Init();            
        }
       

        [Microsoft.Modeling.Rule(Action = "GetRxMessage(c)/result")]
        public static RxCommonTypes.Command GetRxMessageRule( RxCommonTypes.CmdStub c)
        {
            RxCommonTypes.Command cc = RxCommonTypes.CommandPool.cmd01;
            // Stub numbers 1 to 18 select cmd01..cmd18. Any other value, such as 0 or 19, falls
            // back to cmd01.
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
                case 13: cc = RxCommonTypes.CommandPool.cmd13; break;
                case 14: cc = RxCommonTypes.CommandPool.cmd14; break;
                case 15: cc = RxCommonTypes.CommandPool.cmd15; break;
                case 16: cc = RxCommonTypes.CommandPool.cmd16; break;
                case 17: cc = RxCommonTypes.CommandPool.cmd17; break;
                case 18: cc = RxCommonTypes.CommandPool.cmd18; break;
                default: cc = RxCommonTypes.CommandPool.cmd01; break;
            }

            RxCommonTypes.Command rs = RxCommonTypes.Command.GetNullCommand();

            String sid = RxCommonTypes.Command.GetSessionId(cc);

            // Known ids go through the status checks below, and unknown ids may only open a new
            // session in the else branch.
            if (sessions.ContainsKey(sid))
            {
                PCRFSessionData s = sessions[sid];

                #region Check status
                // Accepted pairs: AAReq while Normal, ASAns while AbortionStarted, RAAns while
                // ReAuthRequested, and STReq while Normal or Aborted. Every other pair is
                // rejected.
                Microsoft.Modeling.Condition.IsTrue(
                    cc.Kind == RxCommonTypes.CommandKind.AAReq && s.status == PCRFSessionStatus.Normal
                    || cc.Kind == RxCommonTypes.CommandKind.ASAns && s.status == PCRFSessionStatus.AbortionStarted
                    || cc.Kind == RxCommonTypes.CommandKind.RAAns && s.status == PCRFSessionStatus.ReAuthRequested
                    || cc.Kind == RxCommonTypes.CommandKind.STReq && (s.status == PCRFSessionStatus.Normal || s.status==PCRFSessionStatus.Aborted)
                );
                #endregion
                #region Calculate reaction
                switch (cc.Kind)
                {
                    case RxCommonTypes.CommandKind.AAReq:
                        #region
                        // ProcessAAR derives the requested session kind from the AAR command's
                        // contents.
                        RxCommonTypes.SessionKind kind = RxCommonTypes.Command.ProcessAAR(cc);
                        #region Check SCD
                        // A modification may not ask for SubSPS, IPCTChg or IPFlMan. Those kinds
                        // are only accepted when a session is created.
                        Microsoft.Modeling.Condition.IsFalse(
                            kind == RxCommonTypes.SessionKind.SubSPS || kind == RxCommonTypes.SessionKind.IPCTChg || kind == RxCommonTypes.SessionKind.IPFlMan
                        );
                        // A Default, SDC or SDCU session cannot become PrvSPS. A SubSPS session
                        // can, since neither this check nor the next one matches that pair.
                        Microsoft.Modeling.Condition.IsFalse(
                            (s.kind == RxCommonTypes.SessionKind.Default || s.kind == RxCommonTypes.SessionKind.SDC || s.kind == RxCommonTypes.SessionKind.SDCU)
                            && kind == RxCommonTypes.SessionKind.PrvSPS
                        );
                        #endregion
                        #region Check MCD
                        // A SubSPS or PrvSPS session cannot fall back to Default, SDC or SDCU.
                        Microsoft.Modeling.Condition.IsFalse(
                            (kind == RxCommonTypes.SessionKind.Default || kind == RxCommonTypes.SessionKind.SDC || kind == RxCommonTypes.SessionKind.SDCU)
                            && (s.kind == RxCommonTypes.SessionKind.SubSPS || s.kind == RxCommonTypes.SessionKind.PrvSPS)
                        );
                        #endregion
                        // The four kinds that pass the checks each record themselves on the
                        // session. The status stays Normal, because the answer is given within
                        // this same call.
                        switch (kind)
                        {
                            case RxCommonTypes.SessionKind.Default: Microsoft.Modeling.Requirement.Capture("PCRF 4.4.2/1"); s.kind = RxCommonTypes.SessionKind.Default; break;
                            case RxCommonTypes.SessionKind.SDC: Microsoft.Modeling.Requirement.Capture("PCRF 4.4.2/5"); s.kind = RxCommonTypes.SessionKind.SDC; break;
                            case RxCommonTypes.SessionKind.SDCU: Microsoft.Modeling.Requirement.Capture("PCRF 4.4.2/6"); s.kind = RxCommonTypes.SessionKind.SDCU; break;
                            case RxCommonTypes.SessionKind.PrvSPS: Microsoft.Modeling.Requirement.Capture("PCRF 4.4.5a/1m"); s.kind = RxCommonTypes.SessionKind.PrvSPS; break;
                        }
                        #endregion

                        #region *************************************** Generate answer
                        // Unlike the answer for a new session, this answer carries only the
                        // session id AVP.
                        rs = new RxCommonTypes.Command(RxCommonTypes.CommandKind.AAAns);
                        rs.avps = rs.avps.Add(RxCommonTypes.AVP.getSessionIdAVP(sid));
                        #endregion                        
                        break;
                        
                    // Reached from Normal or from Aborted, the latter after an ASReq and ASAns
                    // exchange.
                    case RxCommonTypes.CommandKind.STReq:
                        #region
                        Microsoft.Modeling.Requirement.Capture("PCRF 4.4.4/1");
                        rs = new RxCommonTypes.Command(RxCommonTypes.CommandKind.STAns);
                        rs.avps = rs.avps.Add(RxCommonTypes.AVP.getSessionIdAVP(sid));
                        // Only SDCU sessions append a usage-report AVP to the STAns. The entry is
                        // then removed, so later commands with this id start a new session.
                        if (s.kind==RxCommonTypes.SessionKind.SDCU)
                        {
                            Microsoft.Modeling.Requirement.Capture("PCRF 4.4.6.6/5-6t");
                            rs.avps = rs.avps.Add(RxCommonTypes.AVP.getSCDURepAVP());
                        }
                        //session deleted
                        sessions.Remove(sid);
                        #endregion
                        break;
                    case RxCommonTypes.CommandKind.ASAns:
                        #region
                        Microsoft.Modeling.Requirement.Capture("PCRF 4.4.6.1/2;4.4.6.2/5");
                        // From Aborted the only accepted command is STReq, and events are still
                        // allowed.
                        s.status = PCRFSessionStatus.Aborted;
                        #endregion
                        break;
                    case RxCommonTypes.CommandKind.RAAns:
                        #region
                        Microsoft.Modeling.Requirement.Capture("PCRF 4.4.3/6;4.4.6.2/3;4.4.6.3/3;4.4.6.4;4.4.6.5;4.4.6.6/7");
                        // Clears ReAuthRequested, so the session accepts a new AAReq or STReq.
                        s.status = PCRFSessionStatus.Normal; //status closing RAA/RAR
                        #endregion
                        break;
                    case RxCommonTypes.CommandKind.AAAns:
                        break;
                    case RxCommonTypes.CommandKind.RAReq:
                        break;                    
                }
                #endregion
            }
            else
            {
                // A new session can only be opened by an AAReq.
                Microsoft.Modeling.Condition.IsTrue(cc.Kind == RxCommonTypes.CommandKind.AAReq);
                PCRFSessionData s = new PCRFSessionData();
                sessions.Add(sid, s);

                #region Calculate reaction
                // All seven kinds are accepted here, including SubSPS, IPCTChg and IPFlMan, which
                // a later modification cannot request.
                switch (RxCommonTypes.Command.ProcessAAR(cc))
                {
                    case RxCommonTypes.SessionKind.Default: Microsoft.Modeling.Requirement.Capture("PCRF 4.4.1/1"); s.kind = RxCommonTypes.SessionKind.Default; break;
                    
                    case RxCommonTypes.SessionKind.IPCTChg: Microsoft.Modeling.Requirement.Capture("PCRF 4.4.1/26"); s.kind = RxCommonTypes.SessionKind.IPCTChg; break;
                    
                    case RxCommonTypes.SessionKind.SDCU: Microsoft.Modeling.Requirement.Capture("PCRF 4.4.1/12"); s.kind = RxCommonTypes.SessionKind.SDCU; break;

                    case RxCommonTypes.SessionKind.SDC: Microsoft.Modeling.Requirement.Capture("PCRF 4.4.1/10"); s.kind = RxCommonTypes.SessionKind.SDC; break;
                    case RxCommonTypes.SessionKind.PrvSPS: Microsoft.Modeling.Requirement.Capture("PCRF 4.4.5a/1i"); s.kind = RxCommonTypes.SessionKind.PrvSPS; break;

                    case RxCommonTypes.SessionKind.SubSPS: Microsoft.Modeling.Requirement.Capture("PCRF 4.4.5/1-2"); s.kind = RxCommonTypes.SessionKind.SubSPS; break;
                    case RxCommonTypes.SessionKind.IPFlMan: Microsoft.Modeling.Requirement.Capture("PCRF 4.4.3/1-3"); s.kind = RxCommonTypes.SessionKind.IPFlMan; break;
                }
                #endregion

                #region Generate answer
                // Only this new-session answer adds the success-result AVP.
                rs = new RxCommonTypes.Command(RxCommonTypes.CommandKind.AAAns);
                rs.avps = rs.avps.Add(RxCommonTypes.AVP.getSessionIdAVP(sid));
                rs.avps = rs.avps.Add(RxCommonTypes.AVP.getSuccessResultAVP());
                #endregion
            }



            return rs;
        }

                
        
        [Microsoft.Modeling.Rule(Action="ReactOnEvent(sid, e)/result")]
        public static RxCommonTypes.Command ReactOnEventRule(string sid, RxCommonTypes.PCRFEvent e) 
        {
            // Events apply only to existing sessions, and the status is not checked before it is
            // overwritten below.
            Microsoft.Modeling.Condition.IsTrue(sessions.ContainsKey(sid));
            RxCommonTypes.Command rs=RxCommonTypes.Command.GetNullCommand();
            PCRFSessionData s = sessions[sid];

            switch(e.Kind)
            {
                case RxCommonTypes.PCRFEventKind.IPCANSTermn:  
                    // Starts abortion. The ASAns that answers this ASReq sets Aborted in
                    // GetRxMessageRule.
                    Microsoft.Modeling.Requirement.Capture("PCRF 4.4.6.1/1"); s.status = PCRFSessionStatus.AbortionStarted;
                    rs = new RxCommonTypes.Command(RxCommonTypes.CommandKind.ASReq);
                    rs.avps = rs.avps.Add(RxCommonTypes.AVP.getSessionIdAVP(sid));
                    break;                
                #region Mod
                case RxCommonTypes.PCRFEventKind.IPCANTpChNotifn:
                    // Only an IPCTChg session can receive this notification, which leads to an
                    // RAReq with the IPCAN_CHANGE action.
                    Microsoft.Modeling.Condition.IsTrue(s.kind==RxCommonTypes.SessionKind.IPCTChg);
                    Microsoft.Modeling.Requirement.Capture("PCRF 4.4.6.4");
                    s.status = PCRFSessionStatus.ReAuthRequested;
                    rs = new RxCommonTypes.Command(RxCommonTypes.CommandKind.RAReq);
                    rs.avps = rs.avps.Add(RxCommonTypes.AVP.getSessionIdAVP(sid));
                    rs.avps = rs.avps.Add(RxCommonTypes.AVP.getSpecActionAVP(RxCommonTypes.SpecActionKinds.IPCAN_CHANGE));
                    break;
                case RxCommonTypes.PCRFEventKind.RulModFailure:
                    // Limited to IPFlMan sessions. The RAReq reports FAILED_RES_ALLOC, and the
                    // RAAns that answers it restores Normal.
                    Microsoft.Modeling.Condition.IsTrue(s.kind==RxCommonTypes.SessionKind.IPFlMan);
                    Microsoft.Modeling.Requirement.Capture("PCRF 4.4.3/6");
                    s.status = PCRFSessionStatus.ReAuthRequested;
                    rs = new RxCommonTypes.Command(RxCommonTypes.CommandKind.RAReq);
                    rs.avps = rs.avps.Add(RxCommonTypes.AVP.getSessionIdAVP(sid));
                    rs.avps = rs.avps.Add(RxCommonTypes.AVP.getSpecActionAVP(RxCommonTypes.SpecActionKinds.FAILED_RES_ALLOC));                    
                    break;                
                case RxCommonTypes.PCRFEventKind.SgPathStNotifn:
                    // Limited to SubSPS and PrvSPS sessions, which receive an RAReq with
                    // LOSS_OF_BEARER.
                    Microsoft.Modeling.Condition.IsTrue(s.kind==RxCommonTypes.SessionKind.SubSPS || s.kind==RxCommonTypes.SessionKind.PrvSPS);
                    Microsoft.Modeling.Requirement.Capture("PCRF 4.4.6.3/1");
                    s.status = PCRFSessionStatus.ReAuthRequested;
                    rs = new RxCommonTypes.Command(RxCommonTypes.CommandKind.RAReq);
                    rs.avps = rs.avps.Add(RxCommonTypes.AVP.getSessionIdAVP(sid));
                    rs.avps = rs.avps.Add(RxCommonTypes.AVP.getSpecActionAVP(RxCommonTypes.SpecActionKinds.LOSS_OF_BEARER));
                    break;                
                #endregion
                #region Mod TS 29.229 v10.5.0 referenced in TS 29.214 v 11.5.0
                // This event has no kind guard. Besides LOSS_OF_BEARER it appends a flows AVP.
                case RxCommonTypes.PCRFEventKind.SvDFDesactn: 
                    Microsoft.Modeling.Requirement.Capture("PCRF 4.4.6.2/1-2");
                    s.status = PCRFSessionStatus.ReAuthRequested;
                    rs = new RxCommonTypes.Command(RxCommonTypes.CommandKind.RAReq);
                    rs.avps = rs.avps.Add(RxCommonTypes.AVP.getSessionIdAVP(sid));
                    rs.avps = rs.avps.Add(RxCommonTypes.AVP.getSpecActionAVP(RxCommonTypes.SpecActionKinds.LOSS_OF_BEARER));
                    rs.avps = rs.avps.Add(RxCommonTypes.AVP.getFlowsAVP());
                    break;
                case RxCommonTypes.PCRFEventKind.UsageReporting:
                    // Only SDCU sessions get a usage report, which adds both the USAGE_REPORT
                    // action and the usage-report AVP.
                    Microsoft.Modeling.Condition.IsTrue(s.kind==RxCommonTypes.SessionKind.SDCU);
                    Microsoft.Modeling.Requirement.Capture("PCRF 4.4.6.6/5-6n");
                    s.status = PCRFSessionStatus.ReAuthRequested;
                    rs = new RxCommonTypes.Command(RxCommonTypes.CommandKind.RAReq);
                    rs.avps = rs.avps.Add(RxCommonTypes.AVP.getSessionIdAVP(sid));
                    rs.avps = rs.avps.Add(RxCommonTypes.AVP.getSpecActionAVP(RxCommonTypes.SpecActionKinds.USAGE_REPORT));
                    rs.avps = rs.avps.Add(RxCommonTypes.AVP.getSCDURepAVP());
                    break;
                #endregion
            }
            // For an event kind without a case, the null command comes back and the status is
            // unchanged.
            return rs;
        }
              
    }
    #endregion
}
