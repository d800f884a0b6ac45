namespace Proto
{
	/// <summary>
	/// Numbers are set explicitly, so reordering members keeps each code's value.
	/// </summary>
	public enum Result
	{
		/// <summary>
		/// All ok.
		/// </summary>
		OK = 0,

		/// <summary>
		/// Current client version is invalid for server.
		/// </summary>
		IncompatibleVersion = 1,

		/// <summary>
		/// Unknown error occured.
		/// </summary>
		Error = 2,

		/// <summary>
		/// The email has been already used.
		/// </summary>
		EmailExists = 3,

		/// <summary>
		/// The email or password is wrong.
		/// </summary>
		WrongCredential = 4, 

		/// <summary>
		/// The email is not registered.
		/// </summary>
		EmailNotExists = 5,

		/// <summary>
		/// The start date is invalid.
		/// </summary>
		InvalidStartDate = 6,

		/// <summary>
		/// The device unique id is invalid.
		/// </summary>
		InvalidDeviceUId = 7,

		/// <summary>
		/// The license was not found for email and serverKey
		/// </summary>
		LicenseNotFound = 8,

		/// <summary>
		/// The device can not be registered because of too many devices per the user.
		/// </summary>
		TooManyDevicesPerUser = 9,

		/// <summary>
		/// The device has been attempted to get free license too many times.
		/// </summary>
		TooManyFreeTransactions = 10,

		/// <summary>
		/// Locale is invalid.
		/// </summary>
		InvalidLocale = 11,

		ShareBonusAlreadyTaken = 12,

		InvalidSessionKey = 13,

		GiftApplied = 14,

		GiftFraud = 15,

		GiftAlreadyApplied = 16,

		CreateOperationError = 17,

		CategoryNotFoundError = 18,

		/// <summary>
		/// Alias of OK, value 0; a switch cannot list both as separate cases.
		/// </summary>
		Success = OK,

		/// <summary>
		/// Alias of EmailExists, value 3; Enum.ToString on this value may return either name.
		/// </summary>
		EmailAlreadyExists = EmailExists
	}
}
