/*
 * Checks the ATM model's rules for inserting a card, checking a PIN, requesting an amount and
 * reading the message. The rules share state across calls, so each test is a sequence of steps in
 * a fixed order. A step the state does not allow throws InvalidOperationException.
 */
using System;
using ATMExample;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace GeoNetworking.ThreadTestSuite
{
    /// <summary>
    /// The rules of ATMModelProgram, each test from the initial state and balances:
    /// card 1 has PIN 3456 and 12, card 4 has PIN 9024 and 20; there is no card 2.
    /// </summary>
    [TestClass()]
    public class AtmTests
    {
        [TestInitialize()]
        public void StartFromTheInitialState()
        {
            // Card is reset along with the program. Without that, a withdrawal in one test would
            // leave card 1 with less than 12 for the next.
            ModelState.Reset(typeof(ATMModelProgram));
            ModelState.Reset(typeof(Card));
        }

        [TestMethod()]
        public void InsertCardTakesAValidCard()
        {
            ATMModelProgram.InsertCardRule(1);

            Assert.ThrowsExactly<InvalidOperationException>(() => ATMModelProgram.InsertCardRule(4), "a card is in");
        }

        [TestMethod()]
        public void CheckPinWithTheCardsPinAllowsTheWholeBalance()
        {
            ATMModelProgram.InsertCardRule(1);

            ATMModelProgram.CheckPinRule(3456);

            // The amount may equal the balance. The rule returns the amount paid out.
            Assert.AreEqual(12u, ATMModelProgram.RequestAmountRule(12));
        }

        [TestMethod()]
        public void RequestAmountLowersTheBalanceAndRefusesMoreThanIsLeft()
        {
            ATMModelProgram.InsertCardRule(1);
            ATMModelProgram.CheckPinRule(3456);
            Assert.AreEqual(10u, ATMModelProgram.RequestAmountRule(10));
            // After 10 is paid, card 1 can be inserted again, so a paid withdrawal gives the card
            // back. The balance left is 12 - 10 = 2.
            ATMModelProgram.InsertCardRule(1);
            ATMModelProgram.CheckPinRule(3456);

            // 3 is more than the 2 left, so nothing is paid (0) and the message is set.
            Assert.AreEqual(0u, ATMModelProgram.RequestAmountRule(3));

            Assert.AreEqual("Invalid amount", ATMModelProgram.GetMessageRule());
            Assert.AreEqual(2u, ATMModelProgram.RequestAmountRule(2), "the card stays in for another amount");
        }

        [TestMethod()]
        public void GetMessageTellsOfAnUnknownCard()
        {
            // There is no card 2, so only the message changes, and inserting card 1 afterwards is
            // still enabled.
            ATMModelProgram.InsertCardRule(2);

            Assert.AreEqual("Invalid card", ATMModelProgram.GetMessageRule());
            ATMModelProgram.InsertCardRule(1);
            // The "Invalid card" message does not carry over to the next valid insertion.
            Assert.AreEqual("", ATMModelProgram.GetMessageRule());
        }

        [TestMethod()]
        public void AWrongPinReturnsTheCard()
        {
            ATMModelProgram.InsertCardRule(4);

            // 3456 belongs to card 1, not card 4, so the check fails.
            ATMModelProgram.CheckPinRule(3456);

            Assert.AreEqual("Incorrect PIN", ATMModelProgram.GetMessageRule());
            // The wrong PIN has given the card back, so neither a second PIN check nor a request
            // is enabled, while inserting card 4 again is.
            Assert.ThrowsExactly<InvalidOperationException>(() => ATMModelProgram.CheckPinRule(9024));
            Assert.ThrowsExactly<InvalidOperationException>(() => ATMModelProgram.RequestAmountRule(1));
            ATMModelProgram.InsertCardRule(4);
        }
    }
}
