/*
 * Tests SaveDocument. Parts registered with Add under a key hand it a SaveValue on Save and get
 * one back on Load. SaveObject entries keyed by enum tags survive the file round trip and are read
 * with the caller's casts. The tests also cover reading a tag that was never written, a part added
 * after Load, an entry whose part is not registered, and Load with no file present.
 */
using System.IO;
using TelneDor.Core;
using Xunit;

namespace Sniper.Tests
{
    public class SaveDocumentTests : EngineTest
    {
        enum Tag { Count, Flag, Name, Missing }

        /// <summary>
        /// Save returns Written and Load stores what it is handed in Read, so a test can compare
        /// the written and read sides.
        /// </summary>
        class Part : ISaveable
        {
            public SaveObject Written = new SaveObject();
            public SaveValue Read;
            public SaveValue Save(SaveDocument document) { return Written; }
            public void Load(SaveValue saveValue, SaveDocument document) { Read = saveValue; }
        }

        /// <summary>
        /// Every document in a test points at this same path under EngineTest's DataPath.
        /// </summary>
        string FilePath { get { return Path.Combine(DataPath, "save.json"); } }

        [Fact]
        public void TagsComeBackThroughTheFileWithTheCallersCasts()
        {
            var first = new SaveDocument(FilePath);
            var part = new Part();
            part.Written = new SaveObject { [Tag.Count] = 7, [Tag.Flag] = true, [Tag.Name] = new SaveString("abc") };
            first.Add("Part", part);
            first.Save();

            var second = new SaveDocument(FilePath);
            var again = new Part();
            second.Add("Part", again);
            second.Load();

            var reader = again.Read as SaveObject;
            Assert.NotNull(reader);
            // Assigning to an int uses an implicit conversion; bool and string are read with
            // explicit casts.
            int count = reader[Tag.Count];
            Assert.Equal(7, count);
            Assert.True((bool)reader[Tag.Flag]);
            Assert.Equal("abc", (string)reader[Tag.Name]);
        }

        [Fact]
        public void AMissingTagReadsAsDefaults()
        {
            var reader = new SaveObject { [Tag.Count] = 1 };
            Assert.False(reader.Has(Tag.Missing));
            // A missing tag reads as null, and that null casts to the defaults 0, false and null.
            Assert.Null(reader[Tag.Missing]);
            Assert.Equal(0, (int)reader[Tag.Missing]);
            Assert.False((bool)reader[Tag.Missing]);
            Assert.Null((string)reader[Tag.Missing]);
        }

        [Fact]
        public void APartAddedAfterTheLoadGetsItsValueAndOthersAreKept()
        {
            var first = new SaveDocument(FilePath);
            var kept = new Part { Written = new SaveObject { [Tag.Count] = 3 } };
            var late = new Part { Written = new SaveObject { [Tag.Count] = 4 } };
            first.Add("Kept", kept);
            first.Add("Late", late);
            first.Save();

            var second = new SaveDocument(FilePath);
            // Load runs before "Late" is registered; registering it afterwards hands it the loaded
            // value at once, here a Count of 4.
            second.Load();
            var lateAgain = new Part();
            second.Add("Late", lateAgain);
            Assert.Equal(4, (int)((SaveObject)lateAgain.Read)[Tag.Count]);
            // Only "Late" is registered when saving, yet the third document still reads "Kept"
            // with 3, so loaded entries without a part are written back.
            second.Save();

            var third = new SaveDocument(FilePath);
            var keptAgain = new Part();
            third.Add("Kept", keptAgain);
            third.Load();
            Assert.Equal(3, (int)((SaveObject)keptAgain.Read)[Tag.Count]);
        }

        [Fact]
        public void NoFileLoadsNothing()
        {
            var document = new SaveDocument(FilePath);
            var part = new Part();
            document.Add("Part", part);
            document.Load();
            // With no file present, Load leaves Read null.
            Assert.Null(part.Read);
        }
    }
}
