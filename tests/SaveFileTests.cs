using System.IO;
using Xunit;

public class SaveFileTests
{
	// A save file whose CRC doesn't match its contents is refused, and the game starts from the defaults.
	[Fact]
	public void AnOptionsFileWithAWrongCrcIsRefused()
	{
		string dir;
		using (GameRun run = GameRun.AtMainMenu())
		{
			dir = run.m_saveDir;
			run.App.m_pSoundManager.SetVolume(4);
			// The options are saved here so the file exists before the next start.
			Assert.True(SaveFileMgr.GetInstance().SaveOptions());
		}
		using (GameRun run = GameRun.AtMainMenu(dir))
		{
			Assert.Equal(4, run.App.m_pSoundManager.GetVolume());
		}
		byte[] options = File.ReadAllBytes(Dfn.OPTIONS_FILE_NAME);
		options[4] ^= 1;	// the tips byte: a value the game would take, but not the CRC's
		File.WriteAllBytes(Dfn.OPTIONS_FILE_NAME, options);
		using (GameRun run = GameRun.AtMainMenu(dir))
		{
			// 3 is the volume the game takes when the file is refused.
			Assert.Equal(3, run.App.m_pSoundManager.GetVolume());
		}
	}
}
