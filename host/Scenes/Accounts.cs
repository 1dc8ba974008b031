/*
 * Builds every account panel under the boot scene's alert and top-bar objects, creating each panel
 * inactive and wiring its script to the shared alert panel, top bar and photon client by setting
 * public fields right after creation. A few objects are made once and shared: the click sound, the
 * CamFX animator, the webcam panel and the player page's Activate button. A panel that reads an
 * earlier object must therefore be built after it. Field, Photo and AccountButtons repeat one
 * layout across several panels.
 */
using UnityEngine;

namespace Big2Host {
	public static partial class Scenes {
		/// <summary>
		/// The account panels AlertPanel shows on "0Alert" (the login overlay, registration with a photo from the webcam
		/// panel, activation, forgotten and changed password, reset score, edit account) and the "Account" page of the top
		/// bar's menu, whose OnlinePanelScript shows one page: logged out, the player's, the guest's, or no change at a table.
		/// Text fields are IMGUI fields over a "field" sprite, with a hint shown while they are empty.
		/// </summary>
		static void Accounts(AlertPanel alerts, TopBarScript top, Big2PhotonClient client) {
			GameObject a = alerts.gameObject;
			// One clip named "click" is shared: the remember-me box copies it, and TakePhoto and
			// both Photo objects take this ButtonSound.
			ButtonSound click = Obj<ButtonSound>("Click", a, s => s._SoundClip = new AudioClip("click"));
			// One CamFX object, with its own Animator, serves both Photo objects.
			camFX_Anim_Events fx = Obj<camFX_Anim_Events>("CamFX", a, f => f._anim = Add<Animator>(f.gameObject));
			// Stored now because the registration cancel button reads alerts._loginPanel back as
			// _tsLogin further down.
			alerts._loginPanel = Obj<LoginPageScript>("TitleLogin", a, null, 0, 0, false).gameObject;

			// the account page
			GameObject page = Obj("AccountPanel", top.gameObject, 0, -4.5f, false);
			// With unit scales, the top bar sits at y 4.5, so the page's local y of -4.5 puts it
			// at world y 0. The menu is at (4, -1) in the bar, so the Account button lands at
			// world (4, -2.5).
			Button("Account", top._menu, () => top.ShowPanel(page), 0, -6);
			OnlinePanelScript online = Add<OnlinePanelScript>(page);
			GameObject loggedOut = online._reconnectPage = Obj("LoggedOut", page, 0, 0, false);
			Obj<ConnectButton>("Connect", loggedOut, null, -3);
			Obj<SkipButton>("Guest", loggedOut, null, -1);
			Obj<FBLoginButton>("Facebook", loggedOut, f => f._big2Client = client, 1);
			// Kept because its _CRB is filled only once the registration cancel button exists; the
			// guest page's CreateAccount below never gets one.
			CreateAccountButton create = Obj<CreateAccountButton>("CreateAccount", loggedOut, c => c._alertPanel = alerts, 3);
			LogoutPanelScript player = online._logoutPage = Obj<LogoutPanelScript>("PlayerPage", page, null, 0, 0, false);
			GameObject pg = player.gameObject;
			player._big2Client = client;
			player._alertPanel = alerts;
			player.imageRenderer = Sprite("Picture", pg, null, -3, 1);
			player.usernameTextMesh = Text("Alias", pg, "", 0, 1);
			player.scoreTextMesh = Text("Score", pg, "", -2);
			player.playedTextMesh = Text("Played", pg, "", 0);
			player.averageTextMesh = Text("Average", pg, "", 2);
			// The activation panel reuses this button's object, so the player page must be built
			// before it.
			player._activateBtn = Obj<ActivateBtnScript>("Activate", pg, b => b._alertPanel = alerts, -3, -1);
			Obj<ChangePasswordScript>("ChangePassword", pg, b => b._alertPanel = alerts, -1, -1);
			Obj<EditAccountScript>("EditAccount", pg, b => b._alertPanel = alerts, 1, -1);
			// ResetScore on each page is told which page it sits on.
			AccountButtons(pg, alerts, client);
			online._anonymousPage = Obj<AnonymousPanelScript>("GuestPage", page, null, 0, 0, false);
			// GuestInfo holds the alias; the same object goes to the guest page's CreateAccount
			// and, later, to the registration cancel button.
			GameObject gp = online._anonymousPage.gameObject, guestInfo = Obj("GuestInfo", gp, 0, 1);
			online._anonymousPage.usernameMesh = Text("Alias", guestInfo);
			Obj<CreateAccountButton>("CreateAccount", gp, c => { c._alertPanel = alerts; c._AnonInfoToHide = guestInfo; }, 3, -1);
			AccountButtons(gp, alerts, client);
			online._cannotChangeAccountPage = Obj("CannotChangeAccount", page, 0, 0, false);

			// the login overlay
			LoginPanelScript login = alerts._loginOverlayPanel = Obj<LoginPanelScript>("LoginOverlay", a, null, 0, 0, false);
			GameObject lo = login.gameObject;
			login._alertPanel = alerts;
			login.textFieldStyle = new GUIStyle();
			// Field places every sprite at x 1, so callers only choose the row: email at y 1,
			// password at 0.
			login._emailField = Field(lo, "Email", 1, out login._emailWaterMark);
			login._passwordField = Field(lo, "Password", 0, out login._passwordWaterMark);
			Obj<LoginButton>("Login", lo, b => b._loginPanel = login, -2, -1);
			Obj<CancelLoginButton>("CancelLogin", lo, null, 2, -1);
			Obj<ForgotPasswordScript>("ForgotPassword", lo, f => { f._alertPanel = alerts; f._loginPanel = login; }, 0, -2);
			// The box starts on "unchecked", and that same Sprite instance becomes
			// _uncheckedSprite; "checked" is a new one.
			SpriteRenderer box = Sprite("RememberMe", lo, "unchecked", 0, -3);
			ButtonSound boxClick = Add<ButtonSound>(box.gameObject, s => s._SoundClip = click._SoundClip);
			Add<RememberMeCheckBox>(box.gameObject, r => {
				r._Glow = Sprite("Glow", box.gameObject, "glow").gameObject;
				r._AudioPitch = boxClick;
				// Needs the AllSettingsScript that Boot adds to the top bar before calling
				// Accounts; in the other order there would be none to find.
				r._allSettings = top.GetComponent<AllSettingsScript>();
				r._uncheckedSprite = box.sprite;
				r._checkedSprite = new Sprite("checked");
			});

			// the webcam panel, and registration with its photo
			GameObject shot = alerts._takePicturePanel = Obj("TakePicturePanel", a, 0, 0, false);
			// This one webcam panel serves both the registration and the edit-account photos.
			WebcamControl webcam = Obj<WebcamControl>("Camera", shot, w => w._takePicturePanel = shot, 0, 1);
			Add<MeshRenderer>(webcam.gameObject);
			Obj<CaptureHeadshotButton>("TakePhoto", shot, c => { c._webcam = webcam; c._ButtonSound = click; }, -2, -3);
			Obj<CancelHeadshotButton>("CancelPhoto", shot, c => c._takePicturePanel = shot, 2, -3);
			RegistrationPanelScript reg = Obj<RegistrationPanelScript>("RegistrationPanel", a, null, 0, 0, false);
			GameObject rg = alerts._registrationPanel = reg.gameObject;
			reg._alertPanel = alerts;
			reg._photonClient = client;
			reg.textFieldStyle = new GUIStyle();
			reg._aliasField = Field(rg, "Alias", 2, out reg._aliasWaterMark);
			reg._emailField = Field(rg, "Email", 1, out reg._emailWaterMark);
			reg._passwordField = Field(rg, "Password", 0, out reg._passwordWaterMark);
			reg._password2Field = Field(rg, "Password2", -1, out reg._password2WaterMark);
			reg._headshotImageScript = Photo(rg, alerts, click, webcam, fx);
			Obj<RegisterButton>("Register", rg, b => b._registrationPanel = reg, -2, -3);
			// Gets the photo's MeshRenderer, a blank 8 by 8 "default headshot" texture, the guest
			// info and the stored login page; the logged-out CreateAccount then points at it.
			create._CRB = Obj<CancelRegistrationButton>("CancelRegistration", rg, c => {
				c._registrationPanel = reg;
				c._HeadShotShader = reg._headshotImageScript.GetComponent<MeshRenderer>();
				c._defaultTexture = new Texture2D(8, 8) { name = "default headshot" };
				c._AnonInfoToShow = guestInfo;
				c._tsLogin = alerts._loginPanel;
			}, 2, -3);

			ActivationPanelScript act = Obj<ActivationPanelScript>("ActivationPanel", a, null, 0, 0, false);
			GameObject ag = alerts._activationPanel = act.gameObject;
			act._alertPanel = alerts;
			act._photonClient = client;
			act.textFieldStyle = new GUIStyle();
			act._activateionCodeField = Field(ag, "Code", 0, out act._codeWaterMark);
			// Reuses the player page's Activate button object instead of making a new one.
			act._activationButton = player._activateBtn.gameObject;
			Obj<ActivateButton>("SendCode", ag, b => b._activationPanel = act, -2, -2);
			Obj<CancelActivationButton>("CancelActivation", ag, b => b._activationPanel = act, 2, -2);

			ResetPanelScript reset = alerts._resetScorePanel = Obj<ResetPanelScript>("ResetScorePanel", a, null, 0, 0, false);
			reset._alertPanel = alerts;
			reset._photonClient = client;
			reset._logoutPanel = player;
			reset._topbar = top;
			reset.textFieldStyle = new GUIStyle();
			reset._passwordField = Field(reset.gameObject, "Password", 0, out reset._codeWaterMark);
			Obj<SubmitResetButton>("ConfirmReset", reset.gameObject, b => b._resetPanel = reset, -2, -2);
			Obj<CancelResetButton>("CancelReset", reset.gameObject, b => b._resetPanel = reset, 2, -2);

			ChangePasswordPanelScript cp = Obj<ChangePasswordPanelScript>("ChangePasswordPanel", a, null, 0, 0, false);
			GameObject cg = alerts._changePasswordPanel = cp.gameObject;
			cp._alertPanel = alerts;
			cp._photonClient = client;
			cp.textFieldStyle = new GUIStyle();
			// New password at y 1, its repeat at 0, the old one at -1.
			cp._passwordField = Field(cg, "NewPassword", 1, out cp._passcodeWaterMark);
			cp._password2Field = Field(cg, "NewPassword2", 0, out cp._passcode2WaterMark);
			cp._oldPasswordField = Field(cg, "OldPassword", -1, out cp._oldpasscodeWaterMark);
			Obj<ChangePasswordButton>("SavePassword", cg, b => b._changePasswordPanel = cp, -2, -3);
			Obj<CancelChangePasswordButton>("CancelPasswordChange", cg, b => b._changePasswordPanel = cp, 2, -3);

			ForgotPasswordPanelScript fp = alerts._forgotPasswordPanel = Obj<ForgotPasswordPanelScript>("ForgotPasswordPanel", a, null, 0, 0, false);
			fp._alertPanel = alerts;
			fp._photonClient = client;
			fp.textFieldStyle = new GUIStyle();
			fp._emailField = Field(fp.gameObject, "Email", 0, out fp._emailWaterMark);
			Obj<ForgotPasswordButtonScript>("MailPassword", fp.gameObject, b => b._forgotPasswordPanel = fp, -2, -2);
			Obj<CancelForgotPasswordButton>("CancelForgot", fp.gameObject, b => b._forgotPasswordPanel = fp, 2, -2);

			EditAccountPanelScript ed = Obj<EditAccountPanelScript>("EditAccountPanel", a, null, 0, 0, false);
			GameObject eg = alerts._EditAccountPanel = ed.gameObject;
			ed._alertPanel = alerts;
			ed._photonClient = client;
			ed.textFieldStyle = new GUIStyle();
			ed._headshotImageScript = Photo(eg, alerts, click, webcam, fx);
			// Photo adds the MeshRenderer before HeadshotImageScript, so this lookup and the one
			// for the registration cancel button find it.
			ed._headshotRenderer = ed._headshotImageScript.GetComponent<MeshRenderer>();
			ed._aliasField = Field(eg, "Alias", 2, out ed._aliasWaterMark);
			ed._passwordField = Field(eg, "NewPassword", 1, out ed._passwordWaterMark);
			ed._password2Field = Field(eg, "NewPassword2", 0, out ed._password2WaterMark);
			ed._oldPasswordField = Field(eg, "OldPassword", -1, out ed._oldPasswordWaterMark);
			Obj<EditAccountButton>("SaveAccount", eg, b => b._editAccountPanel = ed, -2, -3);
			Obj<CancelEditAccountScript>("CancelEdit", eg, b => b._editAccountPanel = ed, 2, -3);
		}

		/// <summary>A text field's sprite, and its hint on it.</summary>
		static GameObject Field(GameObject panel, string name, float y, out GameObject hint) {
			// Example: Field(lo, "Email", 1, ...) makes "Email" at (1, 1) on sprite "field" and a
			// child "EmailHint" at its origin on sprite "hint Email".
			GameObject field = Sprite(name, panel, "field", 1, y).gameObject;
			hint = Sprite(name + "Hint", field, "hint " + name).gameObject;
			return field;
		}

		/// <summary>The photo of a panel: a tap opens the webcam panel, whose shot lands here.</summary>
		static HeadshotImageScript Photo(GameObject panel, AlertPanel alerts, ButtonSound click, WebcamControl webcam, camFX_Anim_Events fx) {
			// Every photo sits at (-3, 1) on its panel.
			GameObject go = Obj("Photo", panel, -3, 1);
			Add<MeshRenderer>(go);
			return Add<HeadshotImageScript>(go, h => { h._alertPanel = alerts; h._camFX = fx; h._ButtonSound = click; h._webcamControl = webcam; });
		}

		/// <summary>Reset score and log out, on the player's page and the guest's.</summary>
		static void AccountButtons(GameObject page, AlertPanel alerts, Big2PhotonClient client) {
			// ResetScore at (-1, -2) and Logout at (1, -2) on either page.
			Obj<ResetScoreScript>("ResetScore", page, r => { r._alertPanel = alerts; r._currentPanel = page; }, -1, -2);
			Obj<LogoutButtonScript>("Logout", page, l => l._photonClient = client, 1, -2);
		}
	}
}
