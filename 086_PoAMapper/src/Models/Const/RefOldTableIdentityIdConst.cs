namespace PoA.Mapper.Models.Const
{
	/// <summary>
	/// Код вида формата согласно справочнику.
	/// </summary>
	public static class RefOldTableIdentityIdConst
	{
		/// <summary>
		/// Код для формата НО_5.02.
		/// </summary>
		public const string OnDov502RefTypeIdentityId = "1167005";

		/// <summary>
		/// Код формата НО_503.
		/// </summary>
		public const string NoDover503RefTypeIdentityId = "1166005";

	}
}
