/*
 * Names the UNIF chunk tags, and declaration order sets each member's implicit integer value.
 */
namespace famiROM {
	/// <summary>
	/// UNIF形式のチャンク種別です
	/// </summary>
	public enum UnifChunkType {
		MAPR,
		READ,
		NAME,
		TVCI,
		DINF,
		CTRL,
		/// <summary>
		/// Each sixteen-member group is consecutive, so PCK0 is 6 and PCKF is 21.
		/// </summary>
		PCK0, PCK1, PCK2, PCK3, PCK4, PCK5, PCK6, PCK7, PCK8, PCK9, PCKA, PCKB, PCKC, PCKD, PCKE, PCKF,
		CCK0, CCK1, CCK2, CCK3, CCK4, CCK5, CCK6, CCK7, CCK8, CCK9, CCKA, CCKB, CCKC, CCKD, CCKE, CCKF,
		PRG0, PRG1, PRG2, PRG3, PRG4, PRG5, PRG6, PRG7, PRG8, PRG9, PRGA, PRGB, PRGC, PRGD, PRGE, PRGF,
		CHR0, CHR1, CHR2, CHR3, CHR4, CHR5, CHR6, CHR7, CHR8, CHR9, CHRA, CHRB, CHRC, CHRD, CHRE, CHRF,
		/// <summary>
		/// Values continue after CHRF, which is 69, so BATR is 70.
		/// </summary>
		BATR,
		VROR,
		MIRR,
	}
}
