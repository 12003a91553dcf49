/*
 * Entry point with two modes. If the first argument matches a command marker, StartQBProcess runs
 * that command and its code becomes the exit code. Otherwise startup records whether the user is
 * an administrator, stops with 1 when other service folders or other running instance folders are
 * found, loads Configs, and stops with 1 if the app is already running. Only after these checks
 * does it create the running event and run ConnectorUI, closing the event afterwards.
 * BuildPathList builds the messages that list conflicting folders.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Principal;
using System.Windows.Forms;
using nsoftware.core;
using nsoftware.ZenviRio;
namespace Codec
{
	internal sealed class Startup
	{
		[STAThread]
		private static int Main(string[] args)
		{
			// The length check runs first, so args[0] and args[1] are read only when both exist.
			bool flag = args.Length < 2 || !Hash224Algorithm.AreEqual<string, string>(args[0], Hasher.GetString(447557354, 3, 0), 463, 385);
			if (!flag)
			{
				return Startup.StartQBProcess(false, args[1], args);
			}
			try
			{
				WindowsIdentity current = WindowsIdentity.GetCurrent();
				WindowsPrincipal wp = new WindowsPrincipal(current);
				// If the identity lookup throws, IsAdministrator stays at its default of false.
				Startup.IsAdministrator = wp.IsInRole(WindowsBuiltInRole.Administrator);
			}
			catch (Exception)
			{
			}
			bool flag3 = Startup.HasOtherServices();
			int result2;
			if (flag3)
			{
				result2 = 1;
			}
			else
			{
				bool flag4 = Startup.HasOtherRunningInstances();
				if (flag4)
				{
					result2 = 1;
				}
				else
				{
					try
					{
						Configs.Instance.Load();
					}
					catch (Exception ex2)
					{
						// A load failure returns 1 before the UI or the running event exists.
						Logger.Log(ObjectFormatter.ToText<object>(ex2, 'Ɏ', 523));
						result2 = 1;
						return result2;
					}
					// When another copy is seen, the listener's ProcessInput runs and 1 is
					// returned before any event is created, so the finally below never closes a
					// handle this run did not make.
					bool flag5 = Utils.IsQBAppRunning();
					if (flag5)
					{
						SyslogListener.GetInstance().ProcessInput();
						return 1;
					}
					IntPtr h = Utils.CreateQBAppRunningEvent();
					try
					{
						nsoftware.core.GenCertDlg.Prepare(851, 822);
						RenderingHelper.Apply(false, 188, 131);
						Application.Run(new ConnectorUI(args));
					}
					catch (Exception ex3)
					{
						MessageBox.Show(ObjectFormatter.ToText<object>(ex3, 'Ǳ', 436));
						result2 = 1;
						return result2;
					}
					finally
					{
						// Runs whether Application.Run returns or throws; a caught exception
						// returns 1 only after this block has closed the handle and
						// ProcessMessages has run.
						Utils.CloseEvent(h);
						h = IntPtr.Zero;
						SyslogListener.GetInstance().ProcessMessages();
					}
					result2 = 0;
				}
			}
			return result2;
		}

		private static bool HasOtherServices()
		{
			List<string> paths = Utils.QBGetOtherServicePathFolder(ConnectorUI.QB_SERVICE_NAMES);
			bool flag = paths.Count > 0;
			if (flag)
			{
				MessageHelper.Show<string, string>(BuildPathList(Hasher.GetString(447557367, 6, 11), paths), DsaKeyPair.DecodeString(7, 115045312, 3), 755, 684);
				return true;
			}
			return false;
		}

		private static bool HasOtherRunningInstances()
		{
			// Instance folders are looked up only when the app or its exe is seen running. Startup
			// is blocked only if that lookup returns at least one folder.
			bool flag = Utils.IsQBAppRunning() || Utils.IsQBExeRunning();
			if (flag)
			{
				List<string> paths = Utils.QBGetOtherRunningInstanceFolders(ConnectorUI.QB_INSTANCE_NAMES);
				bool flag2 = paths.Count > 0;
				if (flag2)
				{
					MessageHelper.Show<string, string>(BuildPathList(StringDecoder2.Decode(857410002, '~', 4), paths), DsaKeyPair.DecodeString(11, 115045319, 4), 671, 704);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Each path is combined with two fixed strings around it. One closing string follows every
		/// path but the last, and a different one follows the last. An empty list returns msg
		/// unchanged.
		/// </summary>
		private static string BuildPathList(string msg, List<string> paths)
		{
			string text = msg;
			for (int i = 0; i < paths.Count; i++)
			{
				text = ControlHelper.JoinText<string, string, string, string>(text, StringDecoder.Decode(typeof(MessageResources), 195684045, 17, 6), paths[i], StringDecoder.Decode(typeof(ConnectorUI), 195684047, 28, 4), 599, 'Ȼ');
				bool flag = i != paths.Count - 1;
				if (flag)
				{
					text = GenericStrings.Append<string, string>(text, ResourceLookup.GetString(1359356338, null, null, 4), 'Ē', 299);
				}
				else
				{
					text = GenericStrings.Append<string, string>(text, ResourceLookup.GetString(1359357905, null, null, 7), '̾', 775);
				}
			}
			return text;
		}

		internal static int StartQBProcess(bool elevated, string cmdname, string[] args)
		{
			// In-process mode. Only the matching command refreshes the config file from args[2]
			// and args[3]. Any other command returns 0. Too few arguments throw inside the try, so
			// they return 1.
			if (!elevated)
			{
				try
				{
					bool flag = cmdname.Equals(Hasher.GetString(447557122, 0, 1));
					if (flag)
					{
						Configs.RefreshConfigFile(args[2], args[3]);
					}
				}
				catch (Exception)
				{
					return 1;
				}
				return 0;
			}
			// The elevated branch refuses to relaunch when this process is already an
			// administrator.
			if (Startup.IsAdministrator)
			{
				return 1;
			}
			ProcessStartInfo process_starter = new ProcessStartInfo();
			ColumnWidthHelper.ApplyFlag<ProcessStartInfo>(process_starter, true, 770, '̫');
			ChainBase.AssignText<ProcessStartInfo, string>(process_starter, LayoutSizer.GetString('ń', 295), 'ɳ', 'ɕ');
			ProcessOptions.AssignText<string, ProcessStartInfo>(process_starter, LayoutSizer.GetString('»', 218), 663, 762);
			DurationCounter.AssignText<ProcessStartInfo, string>(process_starter, StringDecoder2.Decode(857407745, 'B', 2), '\u0007', 115);
			// The argument string starts with cmdname between two fixed strings. Then every
			// element of args, including the first two, is added between two separators.
			string text = FileHandle.Concat<string, string, string>(ErrorText.GetString(null, 4, 1757171084), cmdname, DsaKeyPair.DecodeString(9, 115044437, 6), 763, 719);
			int i = 0;
			while (i < args.Length)
			{
				text = ControlHelper.JoinText<string, string, string, string>(text, StringDecoder.Decode(typeof(ImportResources.Entry), 195684044, 31, 7), args[i], ErrorText.GetString(null, 0, 1757171089), 161, 'Í');
				i++;
			}
			ArgumentHelper.AssignText<ProcessStartInfo, string>(process_starter, text, 'ˢ', 767);
			Process process = StringHelper.StartProcess<ProcessStartInfo>(process_starter, 'ē', 280);
			TextBuilder.WaitFor<Process>(process, 675, 679);
			// Blocks until the child process ends and returns its exit code as this method's
			// result.
			return ChunkReader.ReadExitCode<Process>(process, 554, 599);
		}

		/// <summary>
		/// Set only in Main's normal startup path; command mode calls StartQBProcess with elevated
		/// false, so this flag is not read there.
		/// </summary>
		internal static bool IsAdministrator;
	}
}
