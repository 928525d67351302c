/*
 * Seeds six hot keys into a fresh posDB, then checks the list model's grouping and the settings
 * model's conflict rules and saving. The industry is a static value on PosClientContext, so it is
 * set to Retail for each test and restored in Dispose. In the settings test, changes stay in the
 * model until Save writes them; the saved row is then read back through the repository, and a new
 * model starts from the saved rows.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace PeltaLin.Tests.PosTouch.Tickets
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using global::PosTouch;
    using global::PosTouch.ViewModels;
    using ObjectsContainer = PeltaLin.Infrastructure.ObjectsContainer;

    /// <summary>
    /// The hot key list and settings screens (HotKeysPage, HotKeysSettingPage) over the till's hot keys (posDB hotKey
    /// through the domain's HotKeyRepository, as the till's start maps it).
    /// </summary>
    [Collection("Domain database")]
    public class HotKeysScreenTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ptt-hotkeys-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Saved so Dispose can put the static industry back for later tests.
        /// </summary>
        private readonly IndustryVersion industryBefore = PosClientContext.IndustryVersion;

        public HotKeysScreenTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            PosClientContext.IndustryVersion = IndustryVersion.Retail;
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                // keys holds the Windows Forms Keys value and value its shown text, so 72 with
                // modifier 2 is "Ctrl+H". isShow picks the screen group: 1, 2 and 3 are the three
                // groups below, and 0 hides the key.
                Execute(connection, "INSERT INTO hotKey (uid, id, name, alias, keyModifier, keys, value, isShow, IndustryVersion, SecondIndustryVersion) VALUES " +
                    "(1, 1002, '挂单', NULL, 2, 72, 'Ctrl+H', 1, NULL, NULL), " +
                    "(2, 1003, '取单', NULL, 0, 113, 'F2', 1, NULL, NULL), " +
                    "(3, 1046, '现金', NULL, 0, 112, 'F1', 2, NULL, NULL), " +
                    "(4, 10, '确定', NULL, 0, 13, 'Enter', 3, NULL, NULL), " +
                    "(5, 1008, '设置', NULL, 0, 119, 'F8', 0, NULL, NULL), " +
                    "(6, 1009, '进货', NULL, 0, 120, 'F9', 1, 1, NULL)");
            }
        }

        public void Dispose()
        {
            PosClientContext.IndustryVersion = industryBefore;
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        private static void Execute(SQLiteConnection connection, string sql)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }

        [Fact]
        public void List_GroupsTheShownHotKeysOfTheTillsIndustryByScreen()
        {
            var model = new HotKeysViewModel();

            // Groups come in screen order: main, cashier, then every screen.
            Assert.Equal(new[] { PeltaLin.Domain.Objects.ShortcutKeyType.MainForm, PeltaLin.Domain.Objects.ShortcutKeyType.CashierForm, PeltaLin.Domain.Objects.ShortcutKeyType.AllForm }, model.Groups.Select(o => o.Type).ToArray());
            Assert.Equal(new[] { "挂单", "取单" }, model.Groups[0].ShortcutKeyInfos.Select(o => o.Name));   // not 设置 (hidden), not 进货 (catering)
            Assert.Equal("F1", model.Groups[1].ShortcutKeyInfos.Single().Value);
        }

        [Fact]
        public void Settings_RefuseKeysTakenOnTheSameScreenOrOnEveryScreen_AndSaveTheNewKeys()
        {
            var model = new HotKeysSettingViewModel();
            var takeOrder = model.Groups[0].ShortcutKeyInfos.Single(o => o.Name == "取单");
            string msg;

            // A key already held on the same screen is refused, and the message names the key's
            // holder.
            Assert.False(model.SetHotKey(takeOrder, KeyModifiers.Ctrl, Keys.H, out msg));      // 挂单 has it on this screen
            Assert.Contains("挂单", msg);
            // Enter is held by a key shown on every screen, so no screen can take it.
            Assert.False(model.SetHotKey(takeOrder, KeyModifiers.None, Keys.Enter, out msg));  // 确定 works on every screen
            // Ctrl with ControlKey is only a modifier, so it is refused.
            Assert.False(model.SetHotKey(takeOrder, KeyModifiers.Ctrl, Keys.ControlKey, out msg)); // a modifier alone
            // After three refusals the key keeps its old binding.
            Assert.Equal("F2", takeOrder.Value);

            Assert.True(model.SetHotKey(takeOrder, KeyModifiers.Ctrl | KeyModifiers.Shift, Keys.F1, out msg)); // F1 is the payment screen's
            Assert.Equal("Ctrl+Shift+F1", takeOrder.Value);
            Assert.True(model.Save());

            // The saved row is matched by id 1003 and holds the new key code, the modifiers and
            // the shown text.
            var saved = ObjectsContainer.GetObject<IHotKeyRepository>().GetAll(true).Single(o => o.Id == 1003);
            Assert.Equal((int)Keys.F1, saved.Keys);
            Assert.Equal(KeyModifiers.Ctrl | KeyModifiers.Shift, saved.KeyModifier);
            Assert.Equal("Ctrl+Shift+F1", saved.Value);

            var again = new HotKeysSettingViewModel();
            var hangOrder = again.Groups[0].ShortcutKeyInfos.Single(o => o.Name == "挂单");
            // Delete clears the binding: the shown text becomes empty and the key code 0.
            Assert.True(again.SetHotKey(hangOrder, KeyModifiers.None, Keys.Delete, out msg));   // Delete takes its keys away
            Assert.Equal("", hangOrder.Value);
            Assert.Equal(0, hangOrder.HotKey.Keys);
        }
    }
}
