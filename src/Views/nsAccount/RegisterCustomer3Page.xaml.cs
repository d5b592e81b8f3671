/*
 * Collects an e-mail, a seven-digit verification code and a new password, then either finishes a
 * customer registration begun on earlier pages or resets a forgotten password. The constructor
 * chosen fixes the mode, and init uses it to set button titles, hide the terms panel and pick
 * which service call saveData makes. The user first sends a code to the e-mail; saveData then
 * validates all fields, stores the step-three data in the shared registration object and sends a
 * hashed password. Service errors and exceptions end in an alert instead of propagating.
 */
using Selridex.MobileApp.Code;
using Selridex.MobileApp.Infrastructure.Services;
using Selridex.MobileApp.Models;
using Selridex.MobileApp.Models.ViewModels;
using Selridex.MobileApp.Views.nsHelpPages;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;

namespace Selridex.MobileApp.Views.nsAccount;

public partial class RegisterCustomer3Page : ContentPage
{
	private CustomerRegistrationData customerRegistration { get; set; }
	/// <summary>
	/// Matches exactly seven digits: 0123456 passes, while 123456 or 12345678 fail.
	/// </summary>
	private Regex codeSymbols = new(@"^\d{7}$");

	/// <summary>
	/// Only a tap on the check image sets this, and nothing clears it again.
	/// </summary>
	private bool isAgreed;
	private bool isPasswordRecovery = false;

	/// <summary>
	/// Only builds the XAML; the other constructors chain here and then wire handlers through init.
	/// </summary>
	public RegisterCustomer3Page()
	{
		InitializeComponent();
	}

	public RegisterCustomer3Page(bool isPasswordRecovery) : this()
	{
		this.isPasswordRecovery = isPasswordRecovery;

		// Recovery needs only the step-three data, so an empty registration object is enough.
		customerRegistration = new();

		init();
	}

	public RegisterCustomer3Page(CustomerRegistrationData CustomerRegistration) : this()
	{
		customerRegistration = CustomerRegistration;

		isPasswordRecovery = false;

		init();
	}

	private void init()
	{
		btnRegister.ButtonFunc = saveData;

		lblTermsFull.GestureRecognizers.AddTapRecognizerAction(openTerms);
		imgCheck.GestureRecognizers.AddTapRecognizerAction(imgCheckClick);

		btnSendCode.ButtonFunc = sendVerificationCode;

		// Hiding the terms panel also makes validateData skip the agreement check.
		if (isPasswordRecovery)
		{
			btnRegister.ButtonTitle = UtilitiesLocal.GetStringFromResources("_RegRecovery");
			pnlTerms.IsVisible = false;
			mnuHeader.MenuType = MenuType.Cancel;
			mnuHeader.ButtonTitle = UtilitiesLocal.GetStringFromResources("_RegRecovery");
		}

		txtVerifCode.ValidationRegex = codeSymbols;
	}

	private void openTerms()
	{
		UtilitiesLocal.pushPageTask(new RulesPage());
	}

	/// <summary>
	/// One-way: a second tap does not untick, and it overwrites the error colour validateData may
	/// have set.
	/// </summary>
	private void imgCheckClick()
	{
		FontImageSource img = imgCheck.Source as FontImageSource;
		img.Glyph = UtilitiesLocal.GetStringFromResources("_IconCourierActive");
		img.Color = UtilitiesLocal.GetColorFromResources("_IconActiveAppColor");
		isAgreed = true;
	}

	private async Task sendVerificationCode()
	{
		// Returns before the loading state starts, so the button is never left spinning on a bad
		// address.
		if (txtMail.isNotValid()) return;

		btnSendCode.StartLoading();

		// Clears the field so a code from an earlier request is not submitted with the new one.
		txtVerifCode.Text = string.Empty;

		try
		{
			ResultCode result = await UserService.sendVerificationCode(txtMail.Text.Trim(), isPasswordRecovery);

			switch (result)
			{
				case ResultCode.success:
					await UtilitiesLocal.displayEmailAlertTask();
					break;

				default:
					await UtilitiesLocal.displayAlertTask(true, result);
					break;
			}
		}
		catch (Exception)
		{
			await UtilitiesLocal.displayAlertTask(true, ResultCode.internalError);
		}

		// Reached on both success and failure because every exception is caught above.
		btnSendCode.EndLoading();
	}

	private async Task saveData()
	{
		if (validateData())
		{
			// Values are trimmed here, and a retry overwrites the previous step-three data.
			customerRegistration.customerRegistration3 = new CustomerRegistration3Data(txtMail.Text.Trim(), txtVerifCode.Text.Trim(), txtPassword.Text.Trim());
			btnRegister.StartLoading();
			if (isPasswordRecovery) await recoverPassword();
			else await registerCustomer();
			btnRegister.EndLoading();
		}
	}

	private async Task registerCustomer()
	{
		try
		{
			string firstNameEn = customerRegistration.customerRegistration1.FirstNameEn;
			string lastNameEn = customerRegistration.customerRegistration1.LastNameEn;
			string firstNameGe = customerRegistration.customerRegistration1.FirstNameGe;
			string lastNameGe = customerRegistration.customerRegistration1.LastNameGe;
			string personalNo = customerRegistration.customerRegistration1.PersonalNo;
			// Null stays null; otherwise only the date part is sent, formatted as year-month-day.
			string? birthDate = customerRegistration.customerRegistration2.BirthDate?.Date.ToString("yyyy-MM-dd");
			int cityId = customerRegistration.customerRegistration2.CityId;
			string zip = customerRegistration.customerRegistration2.Zip;
			string address = customerRegistration.customerRegistration2.Address;
			string addressName = customerRegistration.customerRegistration2.AddressName;
			string mobile = customerRegistration.customerRegistration2.Mobile;
			string? phone = customerRegistration.customerRegistration2.Phone;
			// Normalised to lower case so differently cased input maps to the same address.
			string mail = customerRegistration.customerRegistration3.Mail.Trim().ToLower();
			string code = customerRegistration.customerRegistration3.Code;
			// The password leaves the device only as an HMAC-SHA256 keyed with the app-wide
			// secret.
			string password = customerRegistration.customerRegistration3.Password.ToHmacSHA256(StaticData.passwordHashSecret);
			string companyName = customerRegistration.customerRegistration1.CompanyName;
			string companyCode = customerRegistration.customerRegistration1.CompanyCode;
			int isLegal = customerRegistration.customerRegistration1.isLegal;

			ResultCode result = await UserService.registerCustomer(new RegistrationData(firstNameEn, lastNameEn, firstNameGe, lastNameGe, personalNo, birthDate, cityId, zip, address, addressName, mobile, phone, mail, code, password, companyName, companyCode, isLegal));

			switch (result)
			{
				case ResultCode.success:
					// On success, closingToRootTask pops three pages, leaving the registration
					// flow.
					await UtilitiesLocal.displaySuccessAlertTask(closingToRootTask);
					break;

				default:
					await UtilitiesLocal.displayAlertTask(true, result);
					break;
			}
		}
		catch (Exception)
		{
			await UtilitiesLocal.displayAlertTask(true, ResultCode.internalError);
		}
	}

	private async Task recoverPassword()
	{
		try
		{
			string mail = customerRegistration.customerRegistration3.Mail.Trim().ToLower();
			string code = customerRegistration.customerRegistration3.Code;
			string password = customerRegistration.customerRegistration3.Password.ToHmacSHA256(StaticData.passwordHashSecret);

			ResultCode result = await UserService.recoverCustomer(new RecoveryData(mail, code, password));

			switch (result)
			{
				case ResultCode.success:
					// Recovery came from a single page, so closing pops only this one.
					await UtilitiesLocal.displaySuccessAlertTask(closingTask);
					break;

				default:
					await UtilitiesLocal.displayAlertTask(true, result);
					break;
			}
		}
		catch (Exception)
		{
			await UtilitiesLocal.displayAlertTask(true, ResultCode.internalError);
		}
	}

	/// <summary>
	/// Runs every check without stopping at the first failure, so each invalid field shows its
	/// error look at once.
	/// </summary>
	private bool validateData()
	{
		bool result = true;

		if (txtMail.isNotValid()) result = false;
		if (txtVerifCode.isNotValid()) result = false;
		if (!isAgreed && pnlTerms.IsVisible)
		{
			FontImageSource img = imgCheck.Source as FontImageSource;
			img.Color = UtilitiesLocal.GetColorFromResources("_ErrorFrameBorderColor");
			result = false;
		}
		if (txtPassword.isNotValid()) result = false;
		// Compares the untrimmed text, while saveData stores the trimmed password.
		if (txtPassword.Text != txtRepeatPass.Text)
		{
			txtRepeatPass.setErrorAppearance();
			result = false;
		}
		else
		{
			txtRepeatPass.setDefaultAppearance();
		}

		return result;
	}

	private Task closingTask()
	{
		return UtilitiesLocal.popPageTask();
	}

	private async Task closingToRootTask()
	{
		await UtilitiesLocal.popPageTask();
		await UtilitiesLocal.popPageTask();
		await UtilitiesLocal.popPageTask();
	}
}
