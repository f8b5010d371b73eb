// Writes the game's XACT audio files (fireworks.xgs, Wave Bank.xwb, Sound Bank.xsb) into the
// folder it is run from, in the binary layout that MonoGame's AudioEngine, WaveBank and SoundBank
// read. XACT's own builder is Windows-only. Every cue is a simple cue whose one sound plays its own
// wave in the category its name belongs to; the waves are blank placeholders: short, silent,
// mono 16-bit PCM. Run it from this folder with: dotnet run XactGen.cs
using System;
using System.IO;
using System.Linq;
using System.Text;

string[] categories = { "Default", "Crowd", "Fireworks", "Menu" };

string[] cues =
{
    "DALTETECIntro", "Mortar", "Mortar2", "MortarMenu",
    "crowdHappy1", "crowdHappy2", "crowdHappy3", "crowdHappy4", "crowdHappy5", "crowdHappy6",
    "crowdInjured2", "crowdInjured3", "crowdInjured4", "crowdMenu", "crowdMore",
    "crowdScared1", "crowdScared3", "crowdScared4", "crowdWoa1", "crowdWoa2", "crowdWoa3",
    "explosion1", "explosion2", "explosion3", "explosion4", "explosion7", "explosion8",
    "menu_move_5", "menu_move_5_long", "menu_select_4", "menu_select_8"
};

const string WaveBankName = "Wave Bank";
const int SampleRate = 11025;
const int SamplesPerWave = SampleRate / 5;
const byte ZeroDecibels = 0xb4;

int CategoryOf(string cue)
{
    if (cue.StartsWith("crowd")) return Array.IndexOf(categories, "Crowd");
    if (cue.StartsWith("Mortar") || cue.StartsWith("explosion")) return Array.IndexOf(categories, "Fireworks");
    if (cue.StartsWith("menu_")) return Array.IndexOf(categories, "Menu");
    return Array.IndexOf(categories, "Default");
}

void WriteFixedString(BinaryWriter writer, string text, int length)
{
    byte[] bytes = new byte[length];
    Encoding.UTF8.GetBytes(text).CopyTo(bytes, 0);
    writer.Write(bytes);
}

void WriteNames(BinaryWriter writer, string[] names)
{
    foreach (string name in names)
    {
        writer.Write(Encoding.UTF8.GetBytes(name));
        writer.Write((byte)0);
    }
}

int NamesLength(string[] names)
{
    return names.Sum(name => Encoding.UTF8.GetByteCount(name) + 1);
}

void WriteHeaderStart(BinaryWriter writer, string magic, ushort formatVersion)
{
    writer.Write(Encoding.ASCII.GetBytes(magic));
    writer.Write((ushort)0);           // tool version
    writer.Write(formatVersion);
    writer.Write((ushort)0);           // crc, not checked
    writer.Write(0u);                  // last modified, low
    writer.Write(0u);                  // last modified, high
    writer.Write((byte)1);             // platform
}

// Settings: the categories, and the two cue-instance variables that Cue.Apply3D sets.
using (BinaryWriter writer = new BinaryWriter(File.Create("fireworks.xgs")))
{
    (string Name, float Min, float Max)[] variables = { ("Distance", 0f, float.MaxValue), ("OrientationAngle", -180f, 180f) };
    string[] variableNames = variables.Select(v => v.Name).ToArray();
    const int headerLength = 77, categoryLength = 10, variableLength = 13;
    uint categoriesOffset = headerLength;
    uint variablesOffset = categoriesOffset + (uint)(categories.Length * categoryLength);
    uint categoryNamesOffset = variablesOffset + (uint)(variables.Length * variableLength);
    uint variableNamesOffset = categoryNamesOffset + (uint)NamesLength(categories);

    WriteHeaderStart(writer, "XGSF", 42);
    writer.Write((ushort)categories.Length);
    writer.Write((ushort)variables.Length);
    writer.Write((ushort)0);
    writer.Write((ushort)0);
    writer.Write((ushort)0);           // RPC curves
    writer.Write((ushort)0);           // DSP presets
    writer.Write((ushort)0);           // DSP parameters
    writer.Write(categoriesOffset);
    writer.Write(variablesOffset);
    writer.Write(uint.MaxValue);
    writer.Write(uint.MaxValue);       // category name index
    writer.Write(uint.MaxValue);
    writer.Write(uint.MaxValue);       // variable name index
    writer.Write(categoryNamesOffset);
    writer.Write(variableNamesOffset);
    writer.Write(uint.MaxValue);       // RPC curves
    writer.Write(uint.MaxValue);       // DSP presets
    writer.Write(uint.MaxValue);       // DSP parameters

    foreach (string category in categories)
    {
        writer.Write((byte)0xff);      // no instance limit
        writer.Write((ushort)0);       // fade in, ms
        writer.Write((ushort)0);       // fade out, ms
        writer.Write((byte)0);         // instance flags
        writer.Write((ushort)0);
        writer.Write(ZeroDecibels);    // volume
        writer.Write((byte)0x02);      // public
    }
    foreach ((string Name, float Min, float Max) variable in variables)
    {
        writer.Write((byte)0x0d);      // public, cue instance, reserved
        writer.Write(0f);              // initial value
        writer.Write(variable.Min);
        writer.Write(variable.Max);
    }
    WriteNames(writer, categories);
    WriteNames(writer, variableNames);
}

// Wave bank: one silent wave for each cue, in memory, entries of 24 bytes.
using (BinaryWriter writer = new BinaryWriter(File.Create("Wave Bank.xwb")))
{
    const int headerLength = 52, bankDataLength = 96, entryLength = 24, alignment = 4;
    int waveLength = SamplesPerWave * 2;
    int entriesOffset = headerLength + bankDataLength;
    int wavesOffset = entriesOffset + cues.Length * entryLength;
    int[,] segments = { { headerLength, bankDataLength }, { entriesOffset, cues.Length * entryLength }, { 0, 0 }, { 0, 0 }, { wavesOffset, cues.Length * waveLength } };
    // PCM, 1 channel, the sample rate, 2-byte blocks, 16 bits.
    int format = 0 | (1 << 2) | (SampleRate << 5) | (2 << 23) | (1 << 31);

    writer.Write(Encoding.ASCII.GetBytes("WBND"));
    writer.Write(44);                  // version
    writer.Write(44);                  // header version
    for (int i = 0; i < 5; i++)
    {
        writer.Write(segments[i, 0]);
        writer.Write(segments[i, 1]);
    }

    writer.Write(0);                   // flags: in-memory bank
    writer.Write(cues.Length);
    WriteFixedString(writer, WaveBankName, 64);
    writer.Write(entryLength);
    writer.Write(0);                   // entry name size
    writer.Write(alignment);
    writer.Write(0);                   // compact format
    writer.Write(0L);                  // build time

    for (int i = 0; i < cues.Length; i++)
    {
        writer.Write(SamplesPerWave << 4);   // flags and duration
        writer.Write(format);
        writer.Write(i * waveLength);        // play region offset
        writer.Write(waveLength);
        writer.Write(0);                     // loop start
        writer.Write(0);                     // loop length
    }
    writer.Write(new byte[cues.Length * waveLength]);
}

// Sound bank: simple cues, each with one sound of 12 bytes playing its own wave.
using (BinaryWriter writer = new BinaryWriter(File.Create("Sound Bank.xsb")))
{
    const int headerLength = 74, simpleCueLength = 5, soundLength = 12;
    uint waveBankNamesOffset = headerLength;
    uint cueNamesOffset = waveBankNamesOffset + 64;
    int cueNamesLength = NamesLength(cues);
    uint simpleCuesOffset = cueNamesOffset + (uint)cueNamesLength;
    uint soundsOffset = simpleCuesOffset + (uint)(cues.Length * simpleCueLength);

    WriteHeaderStart(writer, "SDBK", 43);
    writer.Write((ushort)cues.Length);       // simple cues
    writer.Write((ushort)0);                 // complex cues
    writer.Write((ushort)0);
    writer.Write((ushort)cues.Length);       // all cues
    writer.Write((byte)1);                   // wave banks
    writer.Write((ushort)cues.Length);       // sounds
    writer.Write((ushort)cueNamesLength);
    writer.Write((ushort)0);
    writer.Write(simpleCuesOffset);
    writer.Write(uint.MaxValue);             // complex cues
    writer.Write(cueNamesOffset);
    writer.Write(uint.MaxValue);
    writer.Write(uint.MaxValue);             // variation tables
    writer.Write(uint.MaxValue);
    writer.Write(waveBankNamesOffset);
    writer.Write(uint.MaxValue);             // cue name hash table
    writer.Write(uint.MaxValue);             // cue name hash values
    writer.Write(soundsOffset);

    WriteFixedString(writer, WaveBankName, 64);
    WriteNames(writer, cues);
    for (int i = 0; i < cues.Length; i++)
    {
        writer.Write((byte)0);               // flags
        writer.Write(soundsOffset + (uint)(i * soundLength));
    }
    for (int i = 0; i < cues.Length; i++)
    {
        writer.Write((byte)0);               // flags: one wave, no RPC, no DSP
        writer.Write((ushort)CategoryOf(cues[i]));
        writer.Write(ZeroDecibels);          // volume
        writer.Write((short)0);              // pitch
        writer.Write((byte)0);               // priority
        writer.Write((ushort)0);             // filter
        writer.Write((ushort)i);             // track
        writer.Write((byte)0);               // wave bank
    }
}
