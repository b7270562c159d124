using System;
using System.IO;
using Example;
using UI.ModalWindows;
using UI.ModalWindows.LoginRegister;
using UnityEngine;
using Xunit;
using static Tests.Host;

namespace Tests
{
    /// <summary>
    /// Signing in, registering, recovering a password and choosing a name, through the login
    /// windows of scene Menu and the game server stand-in.
    /// </summary>
    public class AccountTests
    {
        /// <summary>
        /// Ends in a slash, so that Windows + "Register" is the window's path and Windows +
        /// "Register/usernameIF" the path of a field inside it.
        /// </summary>
        private const string Windows = "UI/Windows/";

        /// <summary>Each test talks to a server of its own, which starts empty.</summary>
        public AccountTests()
        {
            // xUnit builds a new instance of the class for every test, so this constructor runs
            // again before each one.
            UseNewServer();
        }

        private static T Window<T>(string name) where T : Component
        {
            // Looks the window up by its full path and takes its component of type T, such as
            // LoginModalWindowView for "LoginRegister".
            return Program.Find(Windows + name).GetComponent<T>();
        }

        private static string Greeting
        {
            // The tests compare this with "Hello " followed by the account's name, so it shows
            // which account the panel was last filled from.
            get { return Program.Find("UI/PlayerInfo").GetComponent<PlayerInfoWindowHandler>().PlayerName.text; }
        }

        [Fact]
        public void TheFirstStartCreatesTheDeviceAccountAndTheNextSignsInToIt()
        {
            // The first start must leave the manager online, with the cloud script address and a
            // challenge manager, before anything else here holds.
            Program.Start();
            Assert.True(GOTNetworkManager.IsOnline);
            Assert.True(GOTNetworkManager.CloudScriptUrlRecieved);
            Assert.NotNull(GOTNetworkManager.ChallangeManager);
            // The account object is kept so that after the restart the test can tell a new object
            // from the same remote account.
            var first = GOTNetworkManager.PlayerAccount;
            // A new account has no name yet, so the name window is offered.
            Assert.True(Window<SelectUsernameModalWindowView>("EditProfile").IsShowing);

            // Title data written is read back and reported.
            var reported = -1;
            // reported starts at -1, so it stays -1 when no refresh message comes; the observer is
            // added before the write so the message cannot be missed.
            Prime31.MessageKit.MessageKit<System.Collections.Generic.Dictionary<string, int>>.addObserver(Prime31.MessageKit.MessageTypes.OnPlayerTitleDataRefresh, data => reported = data["AvatarId"]);
            first.AvatarId = 3;
            // Half a second lets the write reach the server and the refreshed title data come
            // back, giving reported 3.
            Do("wait 0.5");
            Assert.Equal(3, reported);

            // Restarting builds a new account object, which NotSame checks, yet the same PlayFabId
            // and the AvatarId 3 read back show it signed in to the account of the first start.
            Program.Start();
            Do("wait 1");
            Assert.NotSame(first, GOTNetworkManager.PlayerAccount);
            Assert.Equal(first.Remote.PlayFabId, GOTNetworkManager.PlayerAccount.Remote.PlayFabId);
            Assert.Equal(3, GOTNetworkManager.PlayerAccount.AvatarId);
        }

        [Fact]
        public void LoggingInShowsWhatWentWrongOrTurnsToTheAccountForTheNextStartsToo()
        {
            Program.Start();
            // The device account's id is kept to prove, after the next start, that signing in to
            // Vega replaced it.
            var device = GOTNetworkManager.PlayerAccount.Remote.PlayFabId;
            Register("Vega", "vega@example.com");
            var login = Window<LoginModalWindowView>("LoginRegister");

            // An unknown name and a wrong password give different messages in the same infoTF, so
            // each case is checked on its own.
            LogIn("Nobody", "Secret12");
            Assert.Equal("User not found", login.infoTF.text);
            LogIn("Vega", "Wrong123");
            Assert.Equal("Wrong username or password", login.infoTF.text);
            Do("call UI UIButtonManager._ShowModalWindow " + Windows + "LoginRegister");
            LogIn("Vega", "Secret12");
            // After a good login the window closes, the greeting takes the new name and the login
            // button's container is hidden.
            Assert.False(login.IsShowing);
            Assert.Equal("Vega", GOTNetworkManager.PlayerAccount.Remote.Username);
            Assert.Equal("Hello Vega", Greeting);
            Assert.False(Program.Find("UI/LoginButton").GetComponent<LoginButtonHandler>().Container.activeSelf);

            Program.Start();
            // The second start keeps Vega, not the device account: the id differs from the one
            // saved at the start of the test.
            Assert.NotEqual(device, GOTNetworkManager.PlayerAccount.Remote.PlayFabId);
            Assert.Equal("Vega", GOTNetworkManager.PlayerAccount.Remote.Username);
        }

        [Fact]
        public void ATakenUsernameOrEmailIsRefusedAndTheFormWaitsBeforeTheNextTry()
        {
            Program.Start();
            var register = Window<RegisterModalWindowView>("Register");
            Register("Orion", "orion@example.com");
            // The cast reaches the text field of the information window, which reports the first
            // registration.
            Assert.Equal("Registration successful", ((InformationModalWindowView)UIManager.Instance._GetModalWindow(ModalWindowType.Information)).text.text);

            // Only the username repeats; the email is new, so the refusal can only come from the
            // name.
            Do("call UI UIButtonManager._ShowModalWindow " + Windows + "Register",
                "type " + Windows + "Register/usernameIF Orion", "type " + Windows + "Register/emailIF other@example.com",
                "type " + Windows + "Register/passwordIF Secret12", "type " + Windows + "Register/rePasswordIF Secret12",
                "call " + Windows + "Register RegisterModalWindowView.OnRegisterClick", "wait 0.5");
            // Lyra, typed next, is free, so an open window after the click below means the click
            // was ignored, not refused.
            Assert.Equal("USERNAME NOT AVAILABLE", register.infoTF.text);
            // Locked for three seconds: a click now sends nothing.
            Do("type " + Windows + "Register/usernameIF Lyra", "call " + Windows + "Register RegisterModalWindowView.OnRegisterClick", "wait 0.5");
            Assert.True(register.IsShowing);
            // With the 0.5 and 3 second waits, about three and a half seconds have passed since
            // the refusal, past the lock, so this click registers Lyra and closes the window.
            Do("wait 3", "call " + Windows + "Register RegisterModalWindowView.OnRegisterClick", "wait 0.5");
            Assert.False(register.IsShowing);
        }

        [Fact]
        public void PasswordRecoveryKnowsOnlyRegisteredEmails()
        {
            Program.Start();
            Register("Rigel", "rigel@example.com");
            var recovery = Window<PasswordRecoveryModalWiodowView>("PasswordRecovery");
            // An unknown email is tried first, then the registered one, both with the same console
            // text field.
            Do("call UI UIButtonManager._ShowModalWindow " + Windows + "PasswordRecovery",
                "type " + Windows + "PasswordRecovery/ipfEmail nobody@example.com", "call " + Windows + "PasswordRecovery PasswordRecoveryModalWiodowView.RequestPasswordRecovery", "wait 0.5");
            Assert.Equal("Email not recognized.", recovery.console.text);
            Do("type " + Windows + "PasswordRecovery/ipfEmail rigel@example.com", "call " + Windows + "PasswordRecovery PasswordRecoveryModalWiodowView.RequestPasswordRecovery", "wait 0.5");
            Assert.Equal("Email has been send. Please check inbox.", recovery.console.text);
        }

        [Fact]
        public void ATakenDisplayNameGetsASuffixAndTheNewNameShows()
        {
            Program.Start();
            Register("Sirius", "sirius@example.com");
            // Sirius is typed as the display name, which the test expects to find taken, so the
            // server answers with a changed name.
            Do("call UI UIButtonManager._ShowModalWindow " + Windows + "EditProfile",
                "type " + Windows + "EditProfile/inpUsername Sirius", "call " + Windows + "EditProfile SelectUsernameModalWindowView.OnBtnClicked", "wait 1");

            var name = GOTNetworkManager.PlayerAccount.Remote.TitleInfo.DisplayName;
            Assert.StartsWith("Sirius", name);
            // The name keeps Sirius in front and gains two characters: six letters give a name
            // eight long.
            Assert.Equal("Sirius".Length + 2, name.Length);
            Assert.Equal("Hello " + name, Greeting);
            Assert.False(Window<SelectUsernameModalWindowView>("EditProfile").IsShowing);
            // The processing window must close on success too, not only the name window.
            Assert.False(UIManager.Instance._GetModalWindow(ModalWindowType.Processing).IsShowing);

            // A name the server refuses for another reason is reported, and the wait ends.
            Do("call UI UIButtonManager._ShowModalWindow " + Windows + "EditProfile",
                "type " + Windows + "EditProfile/inpUsername \"\"", "call " + Windows + "EditProfile SelectUsernameModalWindowView.OnBtnClicked", "wait 0.5");
            Assert.False(UIManager.Instance._GetModalWindow(ModalWindowType.Processing).IsShowing);
            // A failed name leaves the name window up with its error container shown, and the
            // processing window closed.
            Assert.True(Window<SelectUsernameModalWindowView>("EditProfile").errorContainer.activeSelf);
        }
    }
}
