/*
 * Converts a tree of save-state objects rooted at Norlera.Model.Account to and from the protobuf
 * wire format by extending protobuf-net's TypeModel. The library first calls GetKeyImpl to turn a
 * runtime type into its index in knownTypes, then passes that key to Serialize or Deserialize,
 * whose switches dispatch to one overloaded Write or Read per type. Each Write emits a header and
 * value for every non-default property, and wraps each nested object or object-list element in a
 * length-prefixed sub-item. Each Read loops over field headers until its sub-item ends, filling
 * the object it was given or creating one lazily. The order of knownTypes, the case labels in both
 * switches and the field numbers shared by each Write/Read pair must stay in step with one
 * another.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;


/// <summary>
/// A sealed model whose only state is the static knownTypes table. Every Write and Read is static
/// and keeps nothing between calls, so an instance carries no per-call data.
/// </summary>
public sealed class EnchSerializer : TypeModel {
    /// <summary>
    /// The instance takes no configuration; all type knowledge comes from knownTypes and the
    /// overrides below.
    /// </summary>
    public EnchSerializer() : base() { }


    /// <summary>
    /// An entry's position in this array is its key in Serialize and Deserialize: Account is 0,
    /// AccountGlobal 1, and so on down to Upgrade at 13. Inserting or reordering entries shifts
    /// every later key. The case labels in both switches would then cast objects to the wrong type
    /// unless they are renumbered to match.
    /// </summary>
    private static readonly Type[] knownTypes = new Type[] {
        typeof(Norlera.Model.Account),
        typeof(Norlera.Model.AccountGlobal),
        typeof(Norlera.Model.Achievement),
        typeof(Norlera.Model.BrokenEngine),
        typeof(Norlera.Model.BrokenEngineLevel),
        typeof(Norlera.Model.BrokenEngineWorld),
        typeof(Norlera.Model.Chef),
        typeof(Norlera.Model.ChefLevel),
        typeof(Norlera.Model.Edison),
        typeof(Norlera.Model.EdisonLevel),
        typeof(Norlera.Model.Room),
        typeof(Norlera.Model.Stomp),
        typeof(Norlera.Model.StompLevel),
        typeof(Norlera.Model.Upgrade)
    };
    /// <summary>
    /// Array.IndexOf matches only the exact listed Type, so a subclass or any unlisted type yields
    /// -1. For example, typeof(Norlera.Model.Chef) returns 6, which Serialize sends to Write(Chef).
    /// A -1 key matches no case in Serialize, so nothing is written, and Deserialize returns null
    /// for it.
    /// </summary>
    protected override int GetKeyImpl(System.Type type) {
        return System.Array.IndexOf(knownTypes, type);
    }
    /// <summary>
    /// Writes the five per-game sections as fields 1 to 5 in that order. A section whose property
    /// is null is skipped, so that field is simply absent from the output. Each present section is
    /// framed the same way: a header with WireType.String, StartSubItem to open a length-prefixed
    /// block, the nested Write, then EndSubItem with the token StartSubItem returned.
    /// </summary>
    private static void Write(Norlera.Model.Account obj, ProtoBuf.ProtoWriter writer) {
        // Only an object whose runtime type is exactly Account passes. An instance of a subclass
        // throws here, because this method knows only Account's own properties.
        if (obj.GetType() != typeof(Norlera.Model.Account)) TypeModel.ThrowUnexpectedSubtype(typeof(Norlera.Model.Account), obj.GetType());
        // The single token variable is reused for all five sections. Each token is consumed by its
        // EndSubItem before the next StartSubItem overwrites it, so every Start/End pair has to
        // stay adjacent as it is here.
        Norlera.Model.AccountGlobal tmp; SubItemToken tk;
        if (null != (tmp = obj.AccountGlobalData))
        {
            // Field number 1 must equal case 1 in Read(Account). Wire type String tells any reader
            // that a length prefix and a nested message follow.
            ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
            tk = ProtoWriter.StartSubItem(tmp, writer);
            Write(tmp, writer);
            // EndSubItem settles the length of the block that the nested Write just produced.
            // Without it the sub-item stays open and every following field would be framed inside
            // it.
            ProtoWriter.EndSubItem(tk, writer);
        }
        Norlera.Model.BrokenEngine tmp2;
        if (null != (tmp2 = obj.BrokenEngineData))
        {
            // Field 2 carries BrokenEngineData and pairs with case 2 of Read(Account).
            ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
            tk = ProtoWriter.StartSubItem(tmp2, writer);
            Write(tmp2, writer);
            ProtoWriter.EndSubItem(tk, writer);
        }
        Norlera.Model.Chef tmp3;
        if (null != (tmp3 = obj.ChefData))
        {
            // Field 3 carries ChefData and pairs with case 3 of Read(Account).
            ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
            tk = ProtoWriter.StartSubItem(tmp3, writer);
            Write(tmp3, writer);
            ProtoWriter.EndSubItem(tk, writer);
        }
        Norlera.Model.Stomp tmp4;
        if (null != (tmp4 = obj.StompData))
        {
            // Field 4 carries StompData, read back by case 4.
            ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
            tk = ProtoWriter.StartSubItem(tmp4, writer);
            Write(tmp4, writer);
            ProtoWriter.EndSubItem(tk, writer);
        }
        Norlera.Model.Edison tmp5;
        if (null != (tmp5 = obj.EdisonData))
        {
            // Field 5 carries EdisonData, read back by case 5; it is the last section written.
            ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
            tk = ProtoWriter.StartSubItem(tmp5, writer);
            Write(tmp5, writer);
            ProtoWriter.EndSubItem(tk, writer);
        }
    }
    /// <summary>
    /// Writes AccountGlobal's thirteen fields in field-number order. A scalar is written only when
    /// it differs from its default (false, 0 or null). A value at its default therefore produces no
    /// bytes, and on read the target property keeps whatever value the object already holds, such
    /// as one set by its constructor. Lists are written unpacked: one header per element, all with
    /// the same field number. A three-item list thus yields three header/value pairs, and an empty
    /// or null list yields none.
    /// </summary>
    private static void Write(Norlera.Model.AccountGlobal obj, ProtoBuf.ProtoWriter writer) {
        if (obj.GetType() != typeof(Norlera.Model.AccountGlobal)) TypeModel.ThrowUnexpectedSubtype(typeof(Norlera.Model.AccountGlobal), obj.GetType());
        // The list and the single token are declared once and shared by the Achievements and Rooms
        // loops further down.
        List<Norlera.Model.Achievement> tmp1; SubItemToken tk;
        if (null != (tmp1 = obj.Achievements))
        {
            // Each achievement becomes its own field-1 sub-item. Case 1 of Read(AccountGlobal)
            // gathers consecutive field-1 items back into the list in the same order.
            foreach (var obj1 in tmp1)
            {
                ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
                tk = ProtoWriter.StartSubItem(obj1, writer);
                Write(obj1, writer);
                ProtoWriter.EndSubItem(tk, writer);
            }
        }
        // IsTaken is emitted only when true; false is represented by the field being absent.
        bool tmp2 = obj.IsTaken;
        if (tmp2) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteBoolean(tmp2, writer); }
        string tmp3 = obj.Name;
        // Only null is skipped. An empty string is still written, as a zero-length field.
        if (null != tmp3) { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); ProtoWriter.WriteString(tmp3, writer); }
        ushort tmp4 = obj.Gears;
        // ushort values are written as varints, so small numbers take one byte. For example, 300
        // takes two bytes, and 0 is not written at all.
        if (tmp4 != default(ushort)) { ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer); ProtoWriter.WriteUInt16(tmp4, writer); }
        ushort tmp5 = obj.CurrentRoom;
        if (tmp5 != default(ushort)) { ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer); ProtoWriter.WriteUInt16(tmp5, writer); }
        ushort tmp6 = obj.PrevRoom;
        if (tmp6 != default(ushort)) { ProtoWriter.WriteFieldHeader(6, WireType.Variant, writer); ProtoWriter.WriteUInt16(tmp6, writer); }
        ushort tmp7 = obj.TutorialStep;
        if (tmp7 != default(ushort)) { ProtoWriter.WriteFieldHeader(7, WireType.Variant, writer); ProtoWriter.WriteUInt16(tmp7, writer); }
        List<Norlera.Model.Room> tmp8;
        // Rooms go out as field-8 sub-items, one per room, in list order. Room indexes therefore
        // survive the round trip as positions in the list.
        if (null != (tmp8 = obj.Rooms))
        {
            foreach (var obj2 in tmp8)
            {
                // Case 8 of Read(AccountGlobal) reads this header.
                ProtoWriter.WriteFieldHeader(8, WireType.String, writer);
                tk = ProtoWriter.StartSubItem(obj2, writer);
                Write(obj2, writer);
                ProtoWriter.EndSubItem(tk, writer);
            }
        }
        List<bool> tmp9;
        if (null != (tmp9 = obj.InventoryItems))
        {
            // Unlike the scalar IsTaken above, every entry here gets its own header, false entries
            // included. The positions of InventoryItems are therefore preserved on read.
            foreach (var val in tmp9)
            {
                ProtoWriter.WriteFieldHeader(9, WireType.Variant, writer);
                ProtoWriter.WriteBoolean(val, writer);
            }
        }
        List<ushort> tmp10;
        if (null != (tmp10 = obj.PuzzlePieces))
        {
            foreach (var val in tmp10)
            {
                // Zero pieces are written too, so indexes in PuzzlePieces line up after reading.
                ProtoWriter.WriteFieldHeader(10, WireType.Variant, writer);
                ProtoWriter.WriteUInt16(val, writer);
            }
        }
        List<short> tmp11;
        if (null != (tmp11 = obj.PuzzleOrder))
        {
            foreach (var val in tmp11)
            {
                // The signed PuzzleOrder values go through WriteInt16. The matching case 11 reads
                // them back with ReadInt16.
                ProtoWriter.WriteFieldHeader(11, WireType.Variant, writer);
                ProtoWriter.WriteInt16(val, writer);
            }
        }
        // PuzzlePiecesBought is a plain counter and is skipped when zero, like the other scalar
        // ushorts.
        ushort tmp12 = obj.PuzzlePiecesBought;
        if (tmp12 != default(ushort)) { ProtoWriter.WriteFieldHeader(12, WireType.Variant, writer); ProtoWriter.WriteUInt16(tmp12, writer); }
        List<ushort> tmp13;
        if (null != (tmp13 = obj.PuzzlePiecesAvailable))
        {
            foreach (var val in tmp13)
            {
                // Last field of AccountGlobal. Like the other primitive lists, it is written
                // unpacked, although the reader also accepts the packed form.
                ProtoWriter.WriteFieldHeader(13, WireType.Variant, writer);
                ProtoWriter.WriteUInt16(val, writer);
            }
        }
    }
    /// <summary>
    /// Achievement has only field 1. An unachieved entry therefore writes an empty, zero-length
    /// sub-item, which Read(Achievement) turns into a new Achievement with Achieved left at its
    /// constructed value.
    /// </summary>
    private static void Write(Norlera.Model.Achievement obj, ProtoBuf.ProtoWriter writer) {
        if (obj.GetType() != typeof(Norlera.Model.Achievement)) TypeModel.ThrowUnexpectedSubtype(typeof(Norlera.Model.Achievement), obj.GetType());
        bool tmp1 = obj.Achieved;
        if (tmp1) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteBoolean(tmp1, writer); }
    }
    /// <summary>
    /// Writes BrokenEngine's 21 fields in number order with the same default-skipping rule. The two
    /// object lists, Upgrades under 3 and Worlds under 4, are framed per element. The five TimeSpan
    /// fields go through BclHelpers, which encodes each one as a nested length-delimited value;
    /// that is why their headers say WireType.String rather than Variant.
    /// </summary>
    private static void Write(Norlera.Model.BrokenEngine obj, ProtoBuf.ProtoWriter writer) {
        if (obj.GetType() != typeof(Norlera.Model.BrokenEngine)) TypeModel.ThrowUnexpectedSubtype(typeof(Norlera.Model.BrokenEngine), obj.GetType());
        bool tmp1 = obj.Unlocked;
        if (tmp1) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteBoolean(tmp1, writer); }
        bool tmp2 = obj.PassedFirstSpiderweb;
        if (tmp2) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteBoolean(tmp2, writer); }
        // One token variable serves both list loops, and each iteration closes its sub-item before
        // the next one opens.
        List<Norlera.Model.Upgrade> tmp3; SubItemToken tk;
        if (null != (tmp3 = obj.Upgrades))
        {
            foreach (var obj1 in tmp3)
            {
                // Each upgrade becomes a field-3 sub-item. Read(BrokenEngine) case 3 rebuilds each
                // one as a new Upgrade appended to the list.
                ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
                tk = ProtoWriter.StartSubItem(obj1, writer);
                Write(obj1, writer);
                ProtoWriter.EndSubItem(tk, writer);
            }
        }
        List<Norlera.Model.BrokenEngineWorld> tmp4;
        if (null != (tmp4 = obj.Worlds))
        {
            foreach (var obj2 in tmp4)
            {
                // Each world is written as a field-4 sub-item, and its own levels nest inside it.
                ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
                tk = ProtoWriter.StartSubItem(obj2, writer);
                Write(obj2, writer);
                ProtoWriter.EndSubItem(tk, writer);
            }
        }
        TimeSpan tmp5 = obj.Playtime;
        // TimeSpan.Zero is the only duration that is skipped. Any other value, including a
        // negative one, is written.
        if (tmp5 != TimeSpan.Zero) { ProtoWriter.WriteFieldHeader(5, WireType.String, writer); BclHelpers.WriteTimeSpan(tmp5, writer); }
        TimeSpan tmp6 = obj.TimeBoosting;
        if (tmp6 != TimeSpan.Zero) { ProtoWriter.WriteFieldHeader(6, WireType.String, writer); BclHelpers.WriteTimeSpan(tmp6, writer); }
        TimeSpan tmp7 = obj.TimeBrokenEngine;
        if (tmp7 != TimeSpan.Zero) { ProtoWriter.WriteFieldHeader(7, WireType.String, writer); BclHelpers.WriteTimeSpan(tmp7, writer); }
        TimeSpan tmp8 = obj.TimeSpiderweb;
        if (tmp8 != TimeSpan.Zero) { ProtoWriter.WriteFieldHeader(8, WireType.String, writer); BclHelpers.WriteTimeSpan(tmp8, writer); }
        TimeSpan tmp9 = obj.TimeShockGate;
        if (tmp9 != TimeSpan.Zero) { ProtoWriter.WriteFieldHeader(9, WireType.String, writer); BclHelpers.WriteTimeSpan(tmp9, writer); }
        ushort tmp10 = obj.Deaths;
        // Deaths is 16-bit, so the stored count can reach at most 65535. The fruit and energy
        // counters below use uint instead.
        if (tmp10 != default(ushort)) { ProtoWriter.WriteFieldHeader(10, WireType.Variant, writer); ProtoWriter.WriteUInt16(tmp10, writer); }
        uint tmp11 = obj.NumApples;
        // uint counters are written with WriteUInt32 and read back with ReadUInt32 in cases 11 to
        // 13 and 18 to 21.
        if (tmp11 != default(uint)) { ProtoWriter.WriteFieldHeader(11, WireType.Variant, writer); ProtoWriter.WriteUInt32(tmp11, writer); }
        uint tmp12 = obj.NumOranges;
        if (tmp12 != default(uint)) { ProtoWriter.WriteFieldHeader(12, WireType.Variant, writer); ProtoWriter.WriteUInt32(tmp12, writer); }
        uint tmp13 = obj.NumCherries;
        if (tmp13 != default(uint)) { ProtoWriter.WriteFieldHeader(13, WireType.Variant, writer); ProtoWriter.WriteUInt32(tmp13, writer); }
        ushort tmp14 = obj.NumBeeHits;
        // The four hit and pop counters from field 14 to 17 are ushort, like Deaths.
        if (tmp14 != default(ushort)) { ProtoWriter.WriteFieldHeader(14, WireType.Variant, writer); ProtoWriter.WriteUInt16(tmp14, writer); }
        ushort tmp15 = obj.NumBolsterHits;
        if (tmp15 != default(ushort)) { ProtoWriter.WriteFieldHeader(15, WireType.Variant, writer); ProtoWriter.WriteUInt16(tmp15, writer); }
        ushort tmp16 = obj.NumBalloonPops;
        if (tmp16 != default(ushort)) { ProtoWriter.WriteFieldHeader(16, WireType.Variant, writer); ProtoWriter.WriteUInt16(tmp16, writer); }
        ushort tmp17 = obj.NumTireCuts;
        if (tmp17 != default(ushort)) { ProtoWriter.WriteFieldHeader(17, WireType.Variant, writer); ProtoWriter.WriteUInt16(tmp17, writer); }
        uint tmp18 = obj.EnergyLost;
        // EnergyLost and EnergyWon are separate unsigned totals, so neither can carry a negative
        // value.
        if (tmp18 != default(uint)) { ProtoWriter.WriteFieldHeader(18, WireType.Variant, writer); ProtoWriter.WriteUInt32(tmp18, writer); }
        uint tmp19 = obj.EnergyWon;
        if (tmp19 != default(uint)) { ProtoWriter.WriteFieldHeader(19, WireType.Variant, writer); ProtoWriter.WriteUInt32(tmp19, writer); }
        uint tmp20 = obj.NumCombo3;
        if (tmp20 != default(uint)) { ProtoWriter.WriteFieldHeader(20, WireType.Variant, writer); ProtoWriter.WriteUInt32(tmp20, writer); }
        uint tmp21 = obj.NumCombo4;
        if (tmp21 != default(uint)) { ProtoWriter.WriteFieldHeader(21, WireType.Variant, writer); ProtoWriter.WriteUInt32(tmp21, writer); }
    }
    /// <summary>
    /// Writes five scalar fields, each omitted at its default. The total playtime goes through
    /// BclHelpers like the other durations.
    /// </summary>
    private static void Write(Norlera.Model.BrokenEngineLevel obj, ProtoBuf.ProtoWriter writer) {
        if (obj.GetType() != typeof(Norlera.Model.BrokenEngineLevel)) TypeModel.ThrowUnexpectedSubtype(typeof(Norlera.Model.BrokenEngineLevel), obj.GetType());
        bool tmp1 = obj.Unlocked;
        if (tmp1) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteBoolean(tmp1, writer); }
        ushort tmp2 = obj.Highscore;
        if (tmp2 != default(ushort)) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteUInt16(tmp2, writer); }
        TimeSpan tmp3 = obj.TotalPlaytimeFinishedGames;
        if (tmp3 != TimeSpan.Zero) { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); BclHelpers.WriteTimeSpan(tmp3, writer); }
        ushort tmp4 = obj.TotalScoreFinishedGames;
        if (tmp4 != default(ushort)) { ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer); ProtoWriter.WriteUInt16(tmp4, writer); }
        ushort tmp5 = obj.FinishedGames;
        if (tmp5 != default(ushort)) { ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer); ProtoWriter.WriteUInt16(tmp5, writer); }
    }
    /// <summary>
    /// A world writes its Unlocked flag and then each level as a separate field-2 sub-item. This
    /// gives a four-deep nesting on the wire: Account, BrokenEngine, world, level.
    /// </summary>
    private static void Write(Norlera.Model.BrokenEngineWorld obj, ProtoBuf.ProtoWriter writer) {
        if (obj.GetType() != typeof(Norlera.Model.BrokenEngineWorld)) TypeModel.ThrowUnexpectedSubtype(typeof(Norlera.Model.BrokenEngineWorld), obj.GetType());
        bool tmp1 = obj.Unlocked;
        if (tmp1) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteBoolean(tmp1, writer); }
        List<Norlera.Model.BrokenEngineLevel> tmp2; SubItemToken tk;
        if (null != (tmp2 = obj.Levels))
        {
            foreach (var obj1 in tmp2)
            {
                // Read(BrokenEngineWorld) case 2 collects consecutive field-2 headers into Levels.
                ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
                tk = ProtoWriter.StartSubItem(obj1, writer);
                Write(obj1, writer);
                ProtoWriter.EndSubItem(tk, writer);
            }
        }
    }
    /// <summary>
    /// Follows the layout shared by the per-game sections: Unlocked at 1, Playtime at 2, Upgrades
    /// at 3, Levels at 4, then two counters. The counters are int written with WriteInt32. Only
    /// zero is skipped, so a negative value would still be emitted.
    /// </summary>
    private static void Write(Norlera.Model.Chef obj, ProtoBuf.ProtoWriter writer) {
        if (obj.GetType() != typeof(Norlera.Model.Chef)) TypeModel.ThrowUnexpectedSubtype(typeof(Norlera.Model.Chef), obj.GetType());
        bool tmp1 = obj.Unlocked;
        if (tmp1) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteBoolean(tmp1, writer); }
        TimeSpan tmp2 = obj.Playtime;
        if (tmp2 != TimeSpan.Zero) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); BclHelpers.WriteTimeSpan(tmp2, writer); }
        List<Norlera.Model.Upgrade> tmp3; SubItemToken tk;
        if (null != (tmp3 = obj.Upgrades))
        {
            foreach (var obj1 in tmp3)
            {
                // Upgrade sub-items use field 3 here as in BrokenEngine, Edison and Stomp.
                // Read(Upgrade) is shared by all four.
                ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
                tk = ProtoWriter.StartSubItem(obj1, writer);
                Write(obj1, writer);
                ProtoWriter.EndSubItem(tk, writer);
            }
        }
        List<Norlera.Model.ChefLevel> tmp4;
        if (null != (tmp4 = obj.Levels))
        {
            foreach (var obj2 in tmp4)
            {
                // Each ChefLevel is a field-4 sub-item, read back by Read(Chef) case 4.
                ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
                tk = ProtoWriter.StartSubItem(obj2, writer);
                Write(obj2, writer);
                ProtoWriter.EndSubItem(tk, writer);
            }
        }
        int tmp5 = obj.TotalBonusUsed;
        if (tmp5 != default(int)) { ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer); ProtoWriter.WriteInt32(tmp5, writer); }
        int tmp6 = obj.TotalFliesKilled;
        if (tmp6 != default(int)) { ProtoWriter.WriteFieldHeader(6, WireType.Variant, writer); ProtoWriter.WriteInt32(tmp6, writer); }
    }
    /// <summary>
    /// A level entry with two fields. A locked level with a zero high score writes an empty
    /// sub-item, which still keeps its place in the Levels list.
    /// </summary>
    private static void Write(Norlera.Model.ChefLevel obj, ProtoBuf.ProtoWriter writer) {
        if (obj.GetType() != typeof(Norlera.Model.ChefLevel)) TypeModel.ThrowUnexpectedSubtype(typeof(Norlera.Model.ChefLevel), obj.GetType());
        bool tmp1 = obj.Unlocked;
        if (tmp1) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteBoolean(tmp1, writer); }
        ushort tmp2 = obj.Highscore;
        if (tmp2 != default(ushort)) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteUInt16(tmp2, writer); }
    }
    /// <summary>
    /// Uses the same field numbers as Chef for fields 1 to 4. Fields 5 and 6 are uint counters.
    /// </summary>
    private static void Write(Norlera.Model.Edison obj, ProtoBuf.ProtoWriter writer) {
        if (obj.GetType() != typeof(Norlera.Model.Edison)) TypeModel.ThrowUnexpectedSubtype(typeof(Norlera.Model.Edison), obj.GetType());
        bool tmp1 = obj.Unlocked;
        if (tmp1) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteBoolean(tmp1, writer); }
        TimeSpan tmp2 = obj.Playtime;
        if (tmp2 != TimeSpan.Zero) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); BclHelpers.WriteTimeSpan(tmp2, writer); }
        List<Norlera.Model.Upgrade> tmp3; SubItemToken tk;
        if (null != (tmp3 = obj.Upgrades))
        {
            foreach (var obj1 in tmp3)
            {
                // Upgrades are written in list order, so list indexes carry over to the rebuilt
                // list.
                ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
                tk = ProtoWriter.StartSubItem(obj1, writer);
                Write(obj1, writer);
                ProtoWriter.EndSubItem(tk, writer);
            }
        }
        List<Norlera.Model.EdisonLevel> tmp4;
        if (null != (tmp4 = obj.Levels))
        {
            foreach (var obj2 in tmp4)
            {
                // EdisonLevel entries are nested the same way as Chef's levels.
                ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
                tk = ProtoWriter.StartSubItem(obj2, writer);
                Write(obj2, writer);
                ProtoWriter.EndSubItem(tk, writer);
            }
        }
        uint tmp5 = obj.TotalLedsLit;
        if (tmp5 != default(uint)) { ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer); ProtoWriter.WriteUInt32(tmp5, writer); }
        uint tmp6 = obj.TotalHeadCrashes;
        if (tmp6 != default(uint)) { ProtoWriter.WriteFieldHeader(6, WireType.Variant, writer); ProtoWriter.WriteUInt32(tmp6, writer); }
    }
    /// <summary>
    /// Two flags and a high score, each omitted at its default. An all-default level still appears
    /// in the list as an empty sub-item.
    /// </summary>
    private static void Write(Norlera.Model.EdisonLevel obj, ProtoBuf.ProtoWriter writer) {
        if (obj.GetType() != typeof(Norlera.Model.EdisonLevel)) TypeModel.ThrowUnexpectedSubtype(typeof(Norlera.Model.EdisonLevel), obj.GetType());
        bool tmp1 = obj.Unlocked;
        if (tmp1) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteBoolean(tmp1, writer); }
        ushort tmp2 = obj.Highscore;
        if (tmp2 != default(ushort)) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteUInt16(tmp2, writer); }
        bool tmp3 = obj.SecretItemFound;
        if (tmp3) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteBoolean(tmp3, writer); }
    }
    /// <summary>
    /// Room's two flags are skipped when false. The Rewards and Missions lists, however, are
    /// written element by element with no default skipping, so the value at each index survives.
    /// </summary>
    private static void Write(Norlera.Model.Room obj, ProtoBuf.ProtoWriter writer) {
        if (obj.GetType() != typeof(Norlera.Model.Room)) TypeModel.ThrowUnexpectedSubtype(typeof(Norlera.Model.Room), obj.GetType());
        bool tmp1 = obj.Discovered;
        if (tmp1) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteBoolean(tmp1, writer); }
        bool tmp2 = obj.SideCharDiscovered;
        if (tmp2) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteBoolean(tmp2, writer); }
        List<bool> tmp3;
        if (null != (tmp3 = obj.Rewards))
        {
            foreach (var val in tmp3)
            {
                // Rewards go out unpacked, one header per bool. Read(Room) case 3 also accepts the
                // packed form.
                ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
                ProtoWriter.WriteBoolean(val, writer);
            }
        }
        List<ushort> tmp4;
        if (null != (tmp4 = obj.Missions))
        {
            foreach (var val in tmp4)
            {
                // Missions go out as one field-4 varint per entry, zeros included.
                ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer);
                ProtoWriter.WriteUInt16(val, writer);
            }
        }
    }
    /// <summary>
    /// Stomp uses the shared section layout for fields 1 to 4, then a uint candy total and a float
    /// calibration value.
    /// </summary>
    private static void Write(Norlera.Model.Stomp obj, ProtoBuf.ProtoWriter writer) {
        if (obj.GetType() != typeof(Norlera.Model.Stomp)) TypeModel.ThrowUnexpectedSubtype(typeof(Norlera.Model.Stomp), obj.GetType());
        bool tmp1 = obj.Unlocked;
        if (tmp1) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteBoolean(tmp1, writer); }
        TimeSpan tmp2 = obj.Playtime;
        if (tmp2 != TimeSpan.Zero) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); BclHelpers.WriteTimeSpan(tmp2, writer); }
        List<Norlera.Model.Upgrade> tmp3; SubItemToken tk;
        if (null != (tmp3 = obj.Upgrades))
        {
            foreach (var obj1 in tmp3)
            {
                // Upgrade entries share the field-3 framing used by the other sections.
                ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
                tk = ProtoWriter.StartSubItem(obj1, writer);
                Write(obj1, writer);
                ProtoWriter.EndSubItem(tk, writer);
            }
        }
        List<Norlera.Model.StompLevel> tmp4;
        if (null != (tmp4 = obj.Levels))
        {
            foreach (var obj2 in tmp4)
            {
                // StompLevel entries are written one sub-item per level, including their array
                // fields.
                ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
                tk = ProtoWriter.StartSubItem(obj2, writer);
                Write(obj2, writer);
                ProtoWriter.EndSubItem(tk, writer);
            }
        }
        uint tmp5 = obj.TotalCandyCollected;
        if (tmp5 != default(uint)) { ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer); ProtoWriter.WriteUInt32(tmp5, writer); }
        float tmp6 = obj.CalibratedTiltOffset;
        // The float goes out as four fixed bytes under WireType.Fixed32. Only a value equal to 0
        // is skipped, which includes negative zero because -0.0f compares equal to 0. Any nonzero
        // offset, however small, is stored.
        if (tmp6 != default(float)) { ProtoWriter.WriteFieldHeader(6, WireType.Fixed32, writer); ProtoWriter.WriteSingle(tmp6, writer); }
    }
    /// <summary>
    /// BigCandyCollected and SecretsFound are arrays rather than lists, but they are written the
    /// same way, one header per element. On read they are rebuilt as new arrays.
    /// </summary>
    private static void Write(Norlera.Model.StompLevel obj, ProtoBuf.ProtoWriter writer) {
        if (obj.GetType() != typeof(Norlera.Model.StompLevel)) TypeModel.ThrowUnexpectedSubtype(typeof(Norlera.Model.StompLevel), obj.GetType());
        bool tmp1 = obj.Unlocked;
        if (tmp1) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteBoolean(tmp1, writer); }
        ushort tmp2 = obj.Highscore;
        if (tmp2 != default(ushort)) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteUInt16(tmp2, writer); }
        bool[] tmp3;
        if (null != (tmp3 = obj.BigCandyCollected))
        {
            foreach (var val in tmp3)
            {
                // Each flag is written even when false, so the array's length and positions are
                // carried on the wire.
                ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
                ProtoWriter.WriteBoolean(val, writer);
            }
        }
        bool[] tmp4;
        if (null != (tmp4 = obj.SecretsFound))
        {
            foreach (var val in tmp4)
            {
                // SecretsFound uses the same per-element encoding, under field 4.
                ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer);
                ProtoWriter.WriteBoolean(val, writer);
            }
        }
    }
    /// <summary>
    /// The smallest writer: one flag, skipped when false. A not-yet-purchased upgrade is written as
    /// an empty sub-item.
    /// </summary>
    private static void Write(Norlera.Model.Upgrade obj, ProtoBuf.ProtoWriter writer) {
        if (obj.GetType() != typeof(Norlera.Model.Upgrade)) TypeModel.ThrowUnexpectedSubtype(typeof(Norlera.Model.Upgrade), obj.GetType());
        bool tmp1 = obj.Purchased;
        if (tmp1) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteBoolean(tmp1, writer); }
    }

    /// <summary>
    /// Reads fields until ReadFieldHeader returns 0, which marks the end of the current sub-item or
    /// stream. If obj is null, the first field creates the Account and hands it to NoteObject
    /// before anything is read into it. If no field arrives at all, the check after the loop still
    /// creates one, so the result is never null. Each section is read into the existing child
    /// object when there is one, so values absent from the data are kept.
    /// </summary>
    private static Norlera.Model.Account Read(Norlera.Model.Account obj, ProtoBuf.ProtoReader reader) {
        // The token is reused by every case. Each StartSubItem is matched by EndSubItem within the
        // same case.
        int num; SubItemToken tk;
        while ((num = reader.ReadFieldHeader()) > 0) { switch (num) {
            case 1:
                // NoteObject gives the reader the new instance as soon as it exists, before its
                // contents are read.
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Account(), reader);
                // StartSubItem enters the length-prefixed block written under this field. The
                // nested Read then sees ReadFieldHeader return 0 at the block's end, not at the
                // end of the stream.
                tk = ProtoReader.StartSubItem(reader);
                Norlera.Model.AccountGlobal tmp;
                // Passing the current AccountGlobalData makes Read merge into it. When the
                // property is null, Read builds a new object.
                Norlera.Model.AccountGlobal tmp1 = obj.AccountGlobalData;
                tmp = Read(tmp1, reader);
                // EndSubItem must follow the nested Read so the reader returns to the Account
                // level. Otherwise the next header would be looked for inside the finished block.
                ProtoReader.EndSubItem(tk, reader);
                // Read never returns null, so this assignment always runs. It matters when
                // AccountGlobalData was null and a new object had to be built.
                if (null != tmp) obj.AccountGlobalData = tmp; break;
            case 2:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Account(), reader);
                // Same pattern as case 1, for the BrokenEngine section.
                tk = ProtoReader.StartSubItem(reader);
                Norlera.Model.BrokenEngine tmp2;
                Norlera.Model.BrokenEngine tmp3 = obj.BrokenEngineData;
                tmp2 = Read(tmp3, reader);
                ProtoReader.EndSubItem(tk, reader);
                // If field 2 appears twice, the second block merges into the object built by the
                // first, because it is passed back in through the property.
                if (null != tmp2) obj.BrokenEngineData = tmp2; break;
            case 3:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Account(), reader);
                tk = ProtoReader.StartSubItem(reader);
                Norlera.Model.Chef tmp4;
                Norlera.Model.Chef tmp5 = obj.ChefData;
                tmp4 = Read(tmp5, reader);
                ProtoReader.EndSubItem(tk, reader);
                // ChefData is assigned or refreshed the same way.
                if (null != tmp4) obj.ChefData = tmp4; break;
            case 4:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Account(), reader);
                tk = ProtoReader.StartSubItem(reader);
                Norlera.Model.Stomp tmp6;
                Norlera.Model.Stomp tmp7 = obj.StompData;
                tmp6 = Read(tmp7, reader);
                ProtoReader.EndSubItem(tk, reader);
                // StompData follows the same merge-then-assign steps.
                if (null != tmp6) obj.StompData = tmp6; break;
            case 5:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Account(), reader);
                tk = ProtoReader.StartSubItem(reader);
                Norlera.Model.Edison tmp8;
                Norlera.Model.Edison tmp9 = obj.EdisonData;
                tmp8 = Read(tmp9, reader);
                ProtoReader.EndSubItem(tk, reader);
                // EdisonData completes the five sections that Write(Account) emits.
                if (null != tmp8) obj.EdisonData = tmp8; break;
            // Field numbers not handled here are skipped without error, after the Account has been
            // created.
            default:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Account(), reader);
                reader.SkipField(); break;
        }}
        // Reached when the data held no fields at all, for example an empty sub-item. The caller
        // still receives a default-constructed Account.
        if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Account(), reader);
        return obj;
    }
    /// <summary>
    /// Uses the same loop as Read(Account). List fields are merged rather than replaced: decoded
    /// elements are appended to the existing list, or to a new one when the property is null. The
    /// setter is called only when a new list had to be created. For example, if Rooms already holds
    /// 2 rooms and the data carries 3, Rooms ends with 5 entries and its setter is never called.
    /// </summary>
    private static Norlera.Model.AccountGlobal Read(Norlera.Model.AccountGlobal obj, ProtoBuf.ProtoReader reader) {
        int num; SubItemToken tk;
        while ((num = reader.ReadFieldHeader()) > 0) { switch (num) {
            case 1:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.AccountGlobal(), reader);
                List<Norlera.Model.Achievement> tmp10;
                List<Norlera.Model.Achievement> tmp11;
                // The original reference is kept so the code can later tell whether the list it
                // filled is the one the object already owned.
                tmp11 = tmp10 = obj.Achievements;
                List<Norlera.Model.Achievement> tmp12;
                if (tmp10 == null) tmp12 = new List<Norlera.Model.Achievement>();
                else tmp12 = tmp10;
                {
                    var tmp = tmp12;
                    // FieldNumber is captured so that TryReadFieldHeader below continues only
                    // while the next header repeats this same field. Any other header is left for
                    // the outer loop to dispatch.
                    int field = reader.FieldNumber;
                    do {
                        tk = ProtoReader.StartSubItem(reader);
                        Norlera.Model.Achievement item;
                        // Each element is decoded with a null target, so every entry is a new
                        // Achievement rather than a reuse of one already in the list.
                        item = Read((Norlera.Model.Achievement)null, reader);
                        ProtoReader.EndSubItem(tk, reader);
                        // Elements are appended after any entries the list already had.
                        tmp.Add(item);
                    } while (reader.TryReadFieldHeader(field));
                }
                // If the object's own list was filled in place, this yields null and no assignment
                // happens. Only a newly created list is stored back.
                List<Norlera.Model.Achievement> tmp13 = tmp11 == tmp12 ? null : tmp12;
                if (tmp13 != null) obj.Achievements = tmp13; break;
            case 2:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.AccountGlobal(), reader);
                // Scalars simply overwrite their property. If the same field appears twice, the
                // last value wins.
                obj.IsTaken = reader.ReadBoolean(); break;
            case 3:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.AccountGlobal(), reader);
                string tmp14 = reader.ReadString();
                // Name changes only when field 3 is present; an absent field leaves the existing
                // Name untouched.
                if (null != tmp14) obj.Name = tmp14; break;
            case 4:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.AccountGlobal(), reader);
                // Gears is read with ReadUInt16 to match WriteUInt16 in Write(AccountGlobal).
                obj.Gears = reader.ReadUInt16(); break;
            case 5:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.AccountGlobal(), reader);
                obj.CurrentRoom = reader.ReadUInt16(); break;
            case 6:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.AccountGlobal(), reader);
                obj.PrevRoom = reader.ReadUInt16(); break;
            case 7:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.AccountGlobal(), reader);
                obj.TutorialStep = reader.ReadUInt16(); break;
            case 8:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.AccountGlobal(), reader);
                List<Norlera.Model.Room> tmp15;
                List<Norlera.Model.Room> tmp16;
                // Rooms are merged into the existing list using the same steps as Achievements.
                tmp16 = tmp15 = obj.Rooms;
                List<Norlera.Model.Room> tmp17;
                if (tmp15 == null) tmp17 = new List<Norlera.Model.Room>();
                else tmp17 = tmp15;
                {
                    var tmp = tmp17;
                    int field = reader.FieldNumber;
                    do {
                        tk = ProtoReader.StartSubItem(reader);
                        Norlera.Model.Room item;
                        // Each room is read into a new Room with its own sub-item boundaries.
                        item = Read((Norlera.Model.Room)null, reader);
                        ProtoReader.EndSubItem(tk, reader);
                        tmp.Add(item);
                    } while (reader.TryReadFieldHeader(field));
                }
                List<Norlera.Model.Room> tmp18 = tmp16 == tmp17 ? null : tmp17;
                // The setter runs only when Rooms was null on entry.
                if (tmp18 != null) obj.Rooms = tmp18; break;
            case 9:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.AccountGlobal(), reader);
                List<bool> tmp19;
                List<bool> tmp20;
                tmp20 = tmp19 = obj.InventoryItems;
                List<bool> tmp21;
                if (tmp19 == null) tmp21 = new List<bool>();
                else tmp21 = tmp19;
                {
                    // Primitive lists accept two encodings. WireType.String marks the packed form:
                    // one header followed by a length-prefixed run of varints, read until
                    // HasSubValue reports the block is exhausted. Any other wire type is the
                    // unpacked form that Write(AccountGlobal) produces, one header per value.
                    if(reader.WireType == WireType.String) {
                        var tmp = tmp21;
                        tk = ProtoReader.StartSubItem(reader);
                        // HasSubValue sets the wire type that each packed element is read with and
                        // reports whether bytes remain in the block.
                        while(ProtoReader.HasSubValue(WireType.Variant, reader)) {
                            tmp.Add(reader.ReadBoolean());
                        }
                        ProtoReader.EndSubItem(tk, reader);
                    } else {
                        var tmp = tmp21;
                        int field = reader.FieldNumber;
                        // The current header has already been read, so the do/while reads its
                        // value first. It then pulls further headers only while they repeat the
                        // same field number.
                        do {
                            tmp.Add(reader.ReadBoolean());
                        } while(reader.TryReadFieldHeader(field));
                    }
                }
                // As with the object lists, only a freshly created list is assigned back.
                List<bool> tmp22 = tmp20 == tmp21 ? null : tmp21;
                if (tmp22 != null) obj.InventoryItems = tmp22; break;
            case 10:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.AccountGlobal(), reader);
                List<ushort> tmp23;
                List<ushort> tmp24;
                // PuzzlePieces is read with the same two-encoding logic, using ReadUInt16 for each
                // element.
                tmp24 = tmp23 = obj.PuzzlePieces;
                List<ushort> tmp25;
                if (tmp23 == null) tmp25 = new List<ushort>();
                else tmp25 = tmp23;
                {
                    if(reader.WireType == WireType.String) {
                        var tmp = tmp25;
                        tk = ProtoReader.StartSubItem(reader);
                        while(ProtoReader.HasSubValue(WireType.Variant, reader)) {
                            tmp.Add(reader.ReadUInt16());
                        }
                        ProtoReader.EndSubItem(tk, reader);
                    } else {
                        var tmp = tmp25;
                        int field = reader.FieldNumber;
                        do {
                            tmp.Add(reader.ReadUInt16());
                        } while(reader.TryReadFieldHeader(field));
                    }
                }
                List<ushort> tmp26 = tmp24 == tmp25 ? null : tmp25;
                // When PuzzlePieces was null on entry, the new list is stored; otherwise the
                // existing one has grown in place.
                if (tmp26 != null) obj.PuzzlePieces = tmp26; break;
            case 11:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.AccountGlobal(), reader);
                List<short> tmp27;
                List<short> tmp28;
                // PuzzleOrder elements are signed and use ReadInt16, matching WriteInt16 on the
                // write side.
                tmp28 = tmp27 = obj.PuzzleOrder;
                List<short> tmp29;
                if (tmp27 == null) tmp29 = new List<short>();
                else tmp29 = tmp27;
                {
                    if(reader.WireType == WireType.String) {
                        var tmp = tmp29;
                        tk = ProtoReader.StartSubItem(reader);
                        while(ProtoReader.HasSubValue(WireType.Variant, reader)) {
                            tmp.Add(reader.ReadInt16());
                        }
                        ProtoReader.EndSubItem(tk, reader);
                    } else {
                        var tmp = tmp29;
                        int field = reader.FieldNumber;
                        do {
                            tmp.Add(reader.ReadInt16());
                        } while(reader.TryReadFieldHeader(field));
                    }
                }
                List<short> tmp30 = tmp28 == tmp29 ? null : tmp29;
                if (tmp30 != null) obj.PuzzleOrder = tmp30; break;
            case 12:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.AccountGlobal(), reader);
                // PuzzlePiecesBought is a single counter, overwritten each time field 12 appears.
                obj.PuzzlePiecesBought = reader.ReadUInt16(); break;
            case 13:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.AccountGlobal(), reader);
                List<ushort> tmp31;
                List<ushort> tmp32;
                // PuzzlePiecesAvailable is merged the same way as PuzzlePieces.
                tmp32 = tmp31 = obj.PuzzlePiecesAvailable;
                List<ushort> tmp33;
                if (tmp31 == null) tmp33 = new List<ushort>();
                else tmp33 = tmp31;
                {
                    if(reader.WireType == WireType.String) {
                        var tmp = tmp33;
                        tk = ProtoReader.StartSubItem(reader);
                        while(ProtoReader.HasSubValue(WireType.Variant, reader)) {
                            tmp.Add(reader.ReadUInt16());
                        }
                        ProtoReader.EndSubItem(tk, reader);
                    } else {
                        var tmp = tmp33;
                        int field = reader.FieldNumber;
                        do {
                            tmp.Add(reader.ReadUInt16());
                        } while(reader.TryReadFieldHeader(field));
                    }
                }
                List<ushort> tmp34 = tmp32 == tmp33 ? null : tmp33;
                if (tmp34 != null) obj.PuzzlePiecesAvailable = tmp34; break;
            // Unknown fields are skipped, so data containing extra field numbers still loads.
            default:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.AccountGlobal(), reader);
                reader.SkipField(); break;
        }}
        // This guarantees a non-null AccountGlobal even when the sub-item was empty.
        if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.AccountGlobal(), reader);
        return obj;
    }
    /// <summary>
    /// The smallest reader: one boolean field, with every other number skipped. An empty sub-item
    /// yields a new Achievement from the post-loop check.
    /// </summary>
    private static Norlera.Model.Achievement Read(Norlera.Model.Achievement obj, ProtoBuf.ProtoReader reader) {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0) { switch (num) {
            case 1:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Achievement(), reader);
                obj.Achieved = reader.ReadBoolean(); break;
            default:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Achievement(), reader);
                reader.SkipField(); break;
        }}
        if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Achievement(), reader);
        return obj;
    }
    /// <summary>
    /// Handles all 21 fields of Write(BrokenEngine). The two list cases merge into existing lists
    /// as in Read(AccountGlobal), and every scalar case overwrites its property.
    /// </summary>
    private static Norlera.Model.BrokenEngine Read(Norlera.Model.BrokenEngine obj, ProtoBuf.ProtoReader reader) {
        int num; SubItemToken tk;
        while ((num = reader.ReadFieldHeader()) > 0) { switch (num) {
            case 1:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.BrokenEngine(), reader);
                obj.Unlocked = reader.ReadBoolean(); break;
            case 2:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.BrokenEngine(), reader);
                obj.PassedFirstSpiderweb = reader.ReadBoolean(); break;
            case 3:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.BrokenEngine(), reader);
                List<Norlera.Model.Upgrade> tmp35;
                List<Norlera.Model.Upgrade> tmp36;
                // Upgrades are appended to any list already present. Reading into a BrokenEngine
                // that already holds upgrades leaves the old ones ahead of the decoded ones.
                tmp36 = tmp35 = obj.Upgrades;
                List<Norlera.Model.Upgrade> tmp37;
                if (tmp35 == null) tmp37 = new List<Norlera.Model.Upgrade>();
                else tmp37 = tmp35;
                {
                    var tmp = tmp37;
                    int field = reader.FieldNumber;
                    do {
                        tk = ProtoReader.StartSubItem(reader);
                        Norlera.Model.Upgrade item;
                        // A null target means each upgrade is a new instance.
                        item = Read((Norlera.Model.Upgrade)null, reader);
                        ProtoReader.EndSubItem(tk, reader);
                        tmp.Add(item);
                    } while (reader.TryReadFieldHeader(field));
                }
                List<Norlera.Model.Upgrade> tmp38 = tmp36 == tmp37 ? null : tmp37;
                if (tmp38 != null) obj.Upgrades = tmp38; break;
            case 4:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.BrokenEngine(), reader);
                List<Norlera.Model.BrokenEngineWorld> tmp39;
                List<Norlera.Model.BrokenEngineWorld> tmp40;
                // Worlds are gathered the same way, each one through Read(BrokenEngineWorld) with
                // its own nested levels.
                tmp40 = tmp39 = obj.Worlds;
                List<Norlera.Model.BrokenEngineWorld> tmp41;
                if (tmp39 == null) tmp41 = new List<Norlera.Model.BrokenEngineWorld>();
                else tmp41 = tmp39;
                {
                    var tmp = tmp41;
                    int field = reader.FieldNumber;
                    do {
                        tk = ProtoReader.StartSubItem(reader);
                        Norlera.Model.BrokenEngineWorld item;
                        item = Read((Norlera.Model.BrokenEngineWorld)null, reader);
                        ProtoReader.EndSubItem(tk, reader);
                        tmp.Add(item);
                    } while (reader.TryReadFieldHeader(field));
                }
                List<Norlera.Model.BrokenEngineWorld> tmp42 = tmp40 == tmp41 ? null : tmp41;
                if (null != tmp42) obj.Worlds = tmp42; break;
            case 5:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.BrokenEngine(), reader);
                // ReadTimeSpan consumes the length-delimited value that WriteTimeSpan produced. A
                // missing field leaves the duration unchanged, which covers TimeSpan.Zero, since
                // zero is never written.
                obj.Playtime = BclHelpers.ReadTimeSpan(reader); break;
            case 6:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.BrokenEngine(), reader);
                obj.TimeBoosting = BclHelpers.ReadTimeSpan(reader); break;
            case 7:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.BrokenEngine(), reader);
                obj.TimeBrokenEngine = BclHelpers.ReadTimeSpan(reader); break;
            case 8:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.BrokenEngine(), reader);
                obj.TimeSpiderweb = BclHelpers.ReadTimeSpan(reader); break;
            case 9:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.BrokenEngine(), reader);
                obj.TimeShockGate = BclHelpers.ReadTimeSpan(reader); break;
            case 10:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.BrokenEngine(), reader);
                // Deaths is read as ushort to match its 16-bit write.
                obj.Deaths = reader.ReadUInt16(); break;
            case 11:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.BrokenEngine(), reader);
                // The uint counters in cases 11 to 13 and 18 to 21 use ReadUInt32.
                obj.NumApples = reader.ReadUInt32(); break;
            case 12:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.BrokenEngine(), reader);
                obj.NumOranges = reader.ReadUInt32(); break;
            case 13:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.BrokenEngine(), reader);
                obj.NumCherries = reader.ReadUInt32(); break;
            case 14:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.BrokenEngine(), reader);
                obj.NumBeeHits = reader.ReadUInt16(); break;
            case 15:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.BrokenEngine(), reader);
                obj.NumBolsterHits = reader.ReadUInt16(); break;
            case 16:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.BrokenEngine(), reader);
                obj.NumBalloonPops = reader.ReadUInt16(); break;
            case 17:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.BrokenEngine(), reader);
                obj.NumTireCuts = reader.ReadUInt16(); break;
            case 18:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.BrokenEngine(), reader);
                obj.EnergyLost = reader.ReadUInt32(); break;
            case 19:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.BrokenEngine(), reader);
                obj.EnergyWon = reader.ReadUInt32(); break;
            case 20:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.BrokenEngine(), reader);
                obj.NumCombo3 = reader.ReadUInt32(); break;
            case 21:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.BrokenEngine(), reader);
                obj.NumCombo4 = reader.ReadUInt32(); break;
            default:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.BrokenEngine(), reader);
                // Skipping unknown fields still creates the BrokenEngine first, so an object
                // exists even if only unknown fields were present.
                reader.SkipField(); break;
        }}
        if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.BrokenEngine(), reader);
        return obj;
    }
    /// <summary>
    /// Reads the five scalar fields of a level. An empty sub-item gives a default level, which
    /// keeps its position in the world's list.
    /// </summary>
    private static Norlera.Model.BrokenEngineLevel Read(Norlera.Model.BrokenEngineLevel obj, ProtoBuf.ProtoReader reader) {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0) { switch (num) {
            case 1:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.BrokenEngineLevel(), reader);
                obj.Unlocked = reader.ReadBoolean(); break;
            case 2:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.BrokenEngineLevel(), reader);
                obj.Highscore = reader.ReadUInt16(); break;
            case 3:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.BrokenEngineLevel(), reader);
                // The total playtime is a TimeSpan and uses BclHelpers, like the section
                // playtimes.
                obj.TotalPlaytimeFinishedGames = BclHelpers.ReadTimeSpan(reader); break;
            case 4:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.BrokenEngineLevel(), reader);
                obj.TotalScoreFinishedGames = reader.ReadUInt16(); break;
            case 5:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.BrokenEngineLevel(), reader);
                obj.FinishedGames = reader.ReadUInt16(); break;
            default:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.BrokenEngineLevel(), reader);
                reader.SkipField(); break;
        }}
        if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.BrokenEngineLevel(), reader);
        return obj;
    }
    /// <summary>
    /// Levels inside a world are read through their own nested sub-items. Each element starts from
    /// null, so reading into a world that already has levels appends the new ones after them.
    /// </summary>
    private static Norlera.Model.BrokenEngineWorld Read(Norlera.Model.BrokenEngineWorld obj, ProtoBuf.ProtoReader reader) {
        int num; SubItemToken tk;
        while ((num = reader.ReadFieldHeader()) > 0) { switch (num) {
            case 1:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.BrokenEngineWorld(), reader);
                obj.Unlocked = reader.ReadBoolean(); break;
            case 2:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.BrokenEngineWorld(), reader);
                List<Norlera.Model.BrokenEngineLevel> tmp43;
                List<Norlera.Model.BrokenEngineLevel> tmp44;
                // The same three-reference merge as Read(AccountGlobal): the original, the list
                // being filled, and the value to assign back.
                tmp44 = tmp43 = obj.Levels;
                List<Norlera.Model.BrokenEngineLevel> tmp45;
                if (tmp43 == null) tmp45 = new List<Norlera.Model.BrokenEngineLevel>();
                else tmp45 = tmp43;
                {
                    var tmp = tmp45;
                    int field = reader.FieldNumber;
                    do {
                        tk = ProtoReader.StartSubItem(reader);
                        Norlera.Model.BrokenEngineLevel item;
                        // Each level is built by Read(BrokenEngineLevel) from a null target.
                        item = Read((Norlera.Model.BrokenEngineLevel)null, reader);
                        ProtoReader.EndSubItem(tk, reader);
                        tmp.Add(item);
                    } while (reader.TryReadFieldHeader(field));
                }
                List<Norlera.Model.BrokenEngineLevel> tmp46 = tmp44 == tmp45 ? null : tmp45;
                // The setter runs only when Levels was null on entry.
                if (tmp46 != null) obj.Levels = tmp46; break;
            default:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.BrokenEngineWorld(), reader);
                reader.SkipField(); break;
        }}
        if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.BrokenEngineWorld(), reader);
        return obj;
    }
    /// <summary>
    /// Mirrors Write(Chef) field for field. Lists merge into existing ones and scalars overwrite.
    /// </summary>
    private static Norlera.Model.Chef Read(Norlera.Model.Chef obj, ProtoBuf.ProtoReader reader) {
        int num; SubItemToken tk;
        while ((num = reader.ReadFieldHeader()) > 0) { switch (num) {
            case 1:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Chef(), reader);
                obj.Unlocked = reader.ReadBoolean(); break;
            case 2:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Chef(), reader);
                obj.Playtime = BclHelpers.ReadTimeSpan(reader); break;
            case 3:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Chef(), reader);
                List<Norlera.Model.Upgrade> tmp47;
                List<Norlera.Model.Upgrade> tmp48;
                // Chef upgrades are appended to the existing list if there is one.
                tmp48 = tmp47 = obj.Upgrades;
                List<Norlera.Model.Upgrade> tmp49;
                if (tmp47 == null) tmp49 = new List<Norlera.Model.Upgrade>();
                else tmp49 = tmp47;
                {
                    var tmp = tmp49;
                    int field = reader.FieldNumber;
                    do {
                        tk = ProtoReader.StartSubItem(reader);
                        Norlera.Model.Upgrade item;
                        item = Read((Norlera.Model.Upgrade)null, reader);
                        ProtoReader.EndSubItem(tk, reader);
                        tmp.Add(item);
                    } while (reader.TryReadFieldHeader(field));
                }
                List<Norlera.Model.Upgrade> tmp50 = tmp48 == tmp49 ? null : tmp49;
                if (tmp50 != null) obj.Upgrades = tmp50; break;
            case 4:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Chef(), reader);
                List<Norlera.Model.ChefLevel> tmp51;
                List<Norlera.Model.ChefLevel> tmp52;
                // ChefLevel entries are collected from consecutive field-4 headers.
                tmp52 = tmp51 = obj.Levels;
                List<Norlera.Model.ChefLevel> tmp53;
                if (tmp51 == null) tmp53 = new List<Norlera.Model.ChefLevel>();
                else tmp53 = tmp51;
                {
                    var tmp = tmp53;
                    int field = reader.FieldNumber;
                    do {
                        tk = ProtoReader.StartSubItem(reader);
                        Norlera.Model.ChefLevel item;
                        item = Read((Norlera.Model.ChefLevel)null, reader);
                        ProtoReader.EndSubItem(tk, reader);
                        tmp.Add(item);
                    } while (reader.TryReadFieldHeader(field));
                }
                List<Norlera.Model.ChefLevel> tmp54 = tmp52 == tmp53 ? null : tmp53;
                if (tmp54 != null) obj.Levels = tmp54; break;
            case 5:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Chef(), reader);
                // ReadInt32 matches the WriteInt32 used for this signed counter.
                obj.TotalBonusUsed = reader.ReadInt32(); break;
            case 6:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Chef(), reader);
                obj.TotalFliesKilled = reader.ReadInt32(); break;
            default:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Chef(), reader);
                reader.SkipField(); break;
        }}
        if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Chef(), reader);
        return obj;
    }
    private static Norlera.Model.ChefLevel Read(Norlera.Model.ChefLevel obj, ProtoBuf.ProtoReader reader) {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0) { switch (num) {
            case 1:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.ChefLevel(), reader);
                obj.Unlocked = reader.ReadBoolean(); break;
            case 2:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.ChefLevel(), reader);
                obj.Highscore = reader.ReadUInt16(); break;
            default:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.ChefLevel(), reader);
                reader.SkipField(); break;
        }}
        if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.ChefLevel(), reader);
        return obj;
    }
    /// <summary>
    /// Mirrors Write(Edison). Its structure matches Read(Chef), apart from the level type and the
    /// two uint counters.
    /// </summary>
    private static Norlera.Model.Edison Read(Norlera.Model.Edison obj, ProtoBuf.ProtoReader reader) {
        int num; SubItemToken tk;
        while ((num = reader.ReadFieldHeader()) > 0) { switch (num) {
            case 1:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Edison(), reader);
                obj.Unlocked = reader.ReadBoolean(); break;
            case 2:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Edison(), reader);
                obj.Playtime = BclHelpers.ReadTimeSpan(reader); break;
            case 3:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Edison(), reader);
                List<Norlera.Model.Upgrade> tmp55;
                List<Norlera.Model.Upgrade> tmp56;
                // Upgrades merge as in the other section readers.
                tmp56 = tmp55 = obj.Upgrades;
                List<Norlera.Model.Upgrade> tmp57;
                if (tmp55 == null) tmp57 = new List<Norlera.Model.Upgrade>();
                else tmp57 = tmp55;
                {
                    var tmp = tmp57;
                    int field = reader.FieldNumber;
                    do {
                        tk = ProtoReader.StartSubItem(reader);
                        Norlera.Model.Upgrade item;
                        item = Read((Norlera.Model.Upgrade)null, reader);
                        ProtoReader.EndSubItem(tk, reader);
                        tmp.Add(item);
                    } while (reader.TryReadFieldHeader(field));
                }
                List<Norlera.Model.Upgrade> tmp58 = tmp56 == tmp57 ? null : tmp57;
                if (tmp58 != null) obj.Upgrades = tmp58; break;
            case 4:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Edison(), reader);
                List<Norlera.Model.EdisonLevel> tmp59;
                List<Norlera.Model.EdisonLevel> tmp60;
                // EdisonLevel entries are appended in wire order.
                tmp60 = tmp59 = obj.Levels;
                List<Norlera.Model.EdisonLevel> tmp61;
                if (tmp59 == null) tmp61 = new List<Norlera.Model.EdisonLevel>();
                else tmp61 = tmp59;
                {
                    var tmp = tmp61;
                    int field = reader.FieldNumber;
                    do {
                        tk = ProtoReader.StartSubItem(reader);
                        Norlera.Model.EdisonLevel item;
                        item = Read((Norlera.Model.EdisonLevel)null, reader);
                        ProtoReader.EndSubItem(tk, reader);
                        tmp.Add(item);
                    } while (reader.TryReadFieldHeader(field));
                }
                List<Norlera.Model.EdisonLevel> tmp62 = tmp60 == tmp61 ? null : tmp61;
                if (tmp62 != null) obj.Levels = tmp62; break;
            case 5:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Edison(), reader);
                // TotalLedsLit and TotalHeadCrashes are uint and read with ReadUInt32.
                obj.TotalLedsLit = reader.ReadUInt32(); break;
            case 6:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Edison(), reader);
                obj.TotalHeadCrashes = reader.ReadUInt32(); break;
            default:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Edison(), reader);
                reader.SkipField(); break;
        }}
        if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Edison(), reader);
        return obj;
    }
    /// <summary>
    /// Reads two flags and a high score; unknown fields are skipped.
    /// </summary>
    private static Norlera.Model.EdisonLevel Read(Norlera.Model.EdisonLevel obj, ProtoBuf.ProtoReader reader) {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0) { switch (num) {
            case 1:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.EdisonLevel(), reader);
                obj.Unlocked = reader.ReadBoolean(); break;
            case 2:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.EdisonLevel(), reader);
                obj.Highscore = reader.ReadUInt16(); break;
            case 3:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.EdisonLevel(), reader);
                obj.SecretItemFound = reader.ReadBoolean(); break;
            default:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.EdisonLevel(), reader);
                reader.SkipField(); break;
        }}
        if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.EdisonLevel(), reader);
        return obj;
    }
    /// <summary>
    /// Reads a room's two flags and its two primitive lists. Each list accepts both packed and
    /// unpacked input, and each merges into an existing list when present.
    /// </summary>
    private static Norlera.Model.Room Read(Norlera.Model.Room obj, ProtoBuf.ProtoReader reader) {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0) { switch (num) {
            case 1:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Room(), reader);
                obj.Discovered = reader.ReadBoolean(); break;
            case 2:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Room(), reader);
                obj.SideCharDiscovered = reader.ReadBoolean(); break;
            case 3:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Room(), reader);
                List<bool> tmp63;
                List<bool> tmp64;
                tmp64 = tmp63 = obj.Rewards;
                List<bool> tmp65;
                if (tmp63 == null) tmp65 = new List<bool>();
                else tmp65 = tmp63;
                {
                    // A packed Rewards block arrives as one length-prefixed run of booleans. The
                    // unpacked form arrives as repeated field-3 headers.
                    if(reader.WireType == WireType.String) {
                        var tmp = tmp65;
                        // The token is declared inside the branch because this method has no other
                        // sub-items needing one.
                        SubItemToken tk = ProtoReader.StartSubItem(reader);
                        while(ProtoReader.HasSubValue(WireType.Variant, reader)) {
                            tmp.Add(reader.ReadBoolean());
                        }
                        ProtoReader.EndSubItem(tk, reader);
                    } else {
                        var tmp = tmp65;
                        int field = reader.FieldNumber;
                        do {
                            tmp.Add(reader.ReadBoolean());
                        } while(reader.TryReadFieldHeader(field));
                    }
                }
                List<bool> tmp66 = tmp64 == tmp65 ? null : tmp65;
                // The setter is called only when Rewards was null and a new list was built.
                if (tmp66 != null) obj.Rewards = tmp66; break;
            case 4:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Room(), reader);
                List<ushort> tmp67;
                List<ushort> tmp68;
                // Missions follow the same two-encoding logic with ushort elements.
                tmp68 = tmp67 = obj.Missions;
                List<ushort> tmp69;
                if (tmp67 == null) tmp69 = new List<ushort>();
                else tmp69 = tmp67;
                {
                    if(reader.WireType == WireType.String) {
                        var tmp = tmp69;
                        SubItemToken tk = ProtoReader.StartSubItem(reader);
                        while(ProtoReader.HasSubValue(WireType.Variant, reader)) {
                            tmp.Add(reader.ReadUInt16());
                        }
                        ProtoReader.EndSubItem(tk, reader);
                    } else {
                        var tmp = tmp69;
                        int field = reader.FieldNumber;
                        do {
                            tmp.Add(reader.ReadUInt16());
                        } while(reader.TryReadFieldHeader(field));
                    }
                }
                List<ushort> tmp70 = tmp68 == tmp69 ? null : tmp69;
                // The setter is called only when Missions was null on entry.
                if (tmp70 != null) obj.Missions = tmp70; break;
            default:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Room(), reader);
                reader.SkipField(); break;
        }}
        if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Room(), reader);
        return obj;
    }
    /// <summary>
    /// Mirrors Write(Stomp). The list cases merge into existing lists, and the candy total and tilt
    /// offset overwrite.
    /// </summary>
    private static Norlera.Model.Stomp Read(Norlera.Model.Stomp obj, ProtoBuf.ProtoReader reader) {
        int num; SubItemToken tk;
        while ((num = reader.ReadFieldHeader()) > 0) { switch (num) {
            case 1:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Stomp(), reader);
                obj.Unlocked = reader.ReadBoolean(); break;
            case 2:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Stomp(), reader);
                obj.Playtime = BclHelpers.ReadTimeSpan(reader); break;
            case 3:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Stomp(), reader);
                List<Norlera.Model.Upgrade> tmp71;
                List<Norlera.Model.Upgrade> tmp72;
                // Upgrades are appended as in the other section readers.
                tmp72 = tmp71 = obj.Upgrades;
                List<Norlera.Model.Upgrade> tmp73;
                if (tmp71 == null) tmp73 = new List<Norlera.Model.Upgrade>();
                else tmp73 = tmp71;
                {
                    var tmp = tmp73;
                    int field = reader.FieldNumber;
                    do {
                        tk = ProtoReader.StartSubItem(reader);
                        Norlera.Model.Upgrade item;
                        item = Read((Norlera.Model.Upgrade)null, reader);
                        ProtoReader.EndSubItem(tk, reader);
                        tmp.Add(item);
                    } while (reader.TryReadFieldHeader(field));
                }
                List<Norlera.Model.Upgrade> tmp74 = tmp72 == tmp73 ? null : tmp73;
                if (tmp74 != null) obj.Upgrades = tmp74; break;
            case 4:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Stomp(), reader);
                List<Norlera.Model.StompLevel> tmp75;
                List<Norlera.Model.StompLevel> tmp76;
                // StompLevel entries are built by Read(StompLevel), which rebuilds their arrays.
                tmp76 = tmp75 = obj.Levels;
                List<Norlera.Model.StompLevel> tmp77;
                if (tmp75 == null) tmp77 = new List<Norlera.Model.StompLevel>();
                else tmp77 = tmp75;
                {
                    var tmp = tmp77;
                    int field = reader.FieldNumber;
                    do {
                        tk = ProtoReader.StartSubItem(reader);
                        Norlera.Model.StompLevel item;
                        item = Read((Norlera.Model.StompLevel)null, reader);
                        ProtoReader.EndSubItem(tk, reader);
                        tmp.Add(item);
                    } while (reader.TryReadFieldHeader(field));
                }
                List<Norlera.Model.StompLevel> tmp78 = tmp76 == tmp77 ? null : tmp77;
                if (tmp78 != null) obj.Levels = tmp78; break;
            case 5:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Stomp(), reader);
                obj.TotalCandyCollected = reader.ReadUInt32(); break;
            case 6:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Stomp(), reader);
                // ReadSingle reads the four fixed bytes written under WireType.Fixed32.
                obj.CalibratedTiltOffset = reader.ReadSingle(); break;
            default:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Stomp(), reader);
                reader.SkipField(); break;
        }}
        if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Stomp(), reader);
        return obj;
    }
    /// <summary>
    /// Array fields cannot grow in place, so each one is rebuilt. Decoded values go into a
    /// temporary List&lt;bool&gt;. A new array, sized as the old length plus the new count, then
    /// receives the old contents followed by the new ones, and the property is reassigned every
    /// time the field appears.
    /// </summary>
    private static Norlera.Model.StompLevel Read(Norlera.Model.StompLevel obj, ProtoBuf.ProtoReader reader) {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0) { switch (num) {
            case 1:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.StompLevel(), reader);
                obj.Unlocked = reader.ReadBoolean(); break;
            case 2:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.StompLevel(), reader);
                obj.Highscore = reader.ReadUInt16(); break;
            case 3:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.StompLevel(), reader);
                bool[] tmp79;
                bool[] tmp80;
                tmp80 = tmp79 = obj.BigCandyCollected;
                // A fresh list is used instead of the existing storage because a bool[] has a
                // fixed length.
                List<bool> tmp81 = new List<bool>();
                // Both the packed and unpacked encodings are accepted, as with the primitive lists
                // in the other readers.
                if(reader.WireType == WireType.String) {
                    var tmp = tmp81;
                    SubItemToken tk = ProtoReader.StartSubItem(reader);
                    while(ProtoReader.HasSubValue(WireType.Variant, reader)) {
                        tmp.Add(reader.ReadBoolean());
                    }
                    ProtoReader.EndSubItem(tk, reader);
                } else {
                    var tmp = tmp81;
                    int field = reader.FieldNumber;
                    do {
                        tmp.Add(reader.ReadBoolean());
                    } while(reader.TryReadFieldHeader(field));
                }
                int tmp82; bool[] tmp83;
                // With no existing array, the old length counts as 0.
                if (tmp79 == null) tmp82 = 0;
                else tmp82 = tmp79.Length;
                // Example: an existing array of 3 and 2 decoded values give a new array of 5. The
                // old entries land at 0 to 2 and the new ones at 3 and 4.
                tmp83 = new bool[tmp82 + tmp81.Count];
                // Copying is skipped when the old length is 0, which also avoids calling CopyTo on
                // a null array.
                if (tmp82 != 0) tmp79.CopyTo(tmp83, 0);
                tmp81.CopyTo(tmp83, tmp82);
                bool[] tmp84 = tmp83;
                // The newly built array replaces the old reference on the object.
                if (tmp83 != null) obj.BigCandyCollected = tmp84; break;
            case 4:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.StompLevel(), reader);
                bool[] tmp85;
                bool[] tmp86;
                // SecretsFound is rebuilt by the same append-into-new-array steps as
                // BigCandyCollected.
                tmp86 = tmp85 = obj.SecretsFound;
                List<bool> tmp87 = new List<bool>();
                if(reader.WireType == WireType.String) {
                    var tmp = tmp87;
                    SubItemToken tk = ProtoReader.StartSubItem(reader);
                    while(ProtoReader.HasSubValue(WireType.Variant, reader)) {
                        tmp.Add(reader.ReadBoolean());
                    }
                    ProtoReader.EndSubItem(tk, reader);
                } else {
                    var tmp = tmp87;
                    int field = reader.FieldNumber;
                    do {
                        tmp.Add(reader.ReadBoolean());
                    } while(reader.TryReadFieldHeader(field));
                }
                int tmp88; bool[] tmp89;
                if (tmp85 == null) tmp88 = 0;
                else tmp88 = tmp85.Length;
                // New length = old length + decoded count. For example, 0 + 4 yields a 4-element
                // array containing only the decoded flags.
                tmp89 = new bool[tmp88 + tmp87.Count];
                if (tmp88 != 0) tmp85.CopyTo(tmp89, 0);
                tmp87.CopyTo(tmp89, tmp88);
                bool[] tmp90 = tmp89;
                // As in case 3, the combined array replaces the property's previous value.
                if (tmp89 != null) obj.SecretsFound = tmp90; break;
            default:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.StompLevel(), reader);
                reader.SkipField(); break;
        }}
        if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.StompLevel(), reader);
        return obj;
    }
    /// <summary>
    /// Reads the single Purchased flag. An empty sub-item still yields a new Upgrade.
    /// </summary>
    private static Norlera.Model.Upgrade Read(Norlera.Model.Upgrade obj, ProtoBuf.ProtoReader reader) {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0) { switch (num) {
            case 1:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Upgrade(), reader);
                obj.Purchased = reader.ReadBoolean(); break;
            default:
                if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Upgrade(), reader);
                reader.SkipField(); break;
        }}
        if (null == obj) ProtoReader.NoteObject(obj = new Norlera.Model.Upgrade(), reader);
        return obj;
    }
    /// <summary>
    /// Called with the key from GetKeyImpl. Each case casts value to the type at that position in
    /// knownTypes, so a key and value that disagree throw InvalidCastException. A key with no case,
    /// such as -1, writes nothing.
    /// </summary>
    protected override void Serialize(int key, object value, ProtoBuf.ProtoWriter dest) {
        switch(key) {
            // Key 0 is the root Account, whose Write recurses through all the nested sections.
            case 0: Write((Norlera.Model.Account)value, (ProtoBuf.ProtoWriter)dest); break;
            case 1: Write((Norlera.Model.AccountGlobal)value, (ProtoBuf.ProtoWriter)dest); break;
            case 2: Write((Norlera.Model.Achievement)value, (ProtoBuf.ProtoWriter)dest); break;
            case 3: Write((Norlera.Model.BrokenEngine)value, (ProtoBuf.ProtoWriter)dest); break;
            case 4: Write((Norlera.Model.BrokenEngineLevel)value, (ProtoBuf.ProtoWriter)dest); break;
            case 5: Write((Norlera.Model.BrokenEngineWorld)value, (ProtoBuf.ProtoWriter)dest); break;
            case 6: Write((Norlera.Model.Chef)value, (ProtoBuf.ProtoWriter)dest); break;
            case 7: Write((Norlera.Model.ChefLevel)value, (ProtoBuf.ProtoWriter)dest); break;
            case 8: Write((Norlera.Model.Edison)value, (ProtoBuf.ProtoWriter)dest); break;
            case 9: Write((Norlera.Model.EdisonLevel)value, (ProtoBuf.ProtoWriter)dest); break;
            case 10: Write((Norlera.Model.Room)value, (ProtoBuf.ProtoWriter)dest); break;
            case 11: Write((Norlera.Model.Stomp)value, (ProtoBuf.ProtoWriter)dest); break;
            case 12: Write((Norlera.Model.StompLevel)value, (ProtoBuf.ProtoWriter)dest); break;
            case 13: Write((Norlera.Model.Upgrade)value, (ProtoBuf.ProtoWriter)dest); break;
        }
    }

    /// <summary>
    /// value is the object to merge into, or null for a fresh instance; the matching Read fills it
    /// and returns it. For example, key 10 with a null value returns a new Room built from the
    /// reader, and key 0 with an existing Account merges the stream into that same instance.
    /// </summary>
    protected override object Deserialize(int key, object value, ProtoBuf.ProtoReader source) {
        switch (key) {
            // Casting null to a reference type succeeds, so a null value reaches Read, which
            // creates the object.
            case 0: return Read((Norlera.Model.Account)value, source);
            case 1: return Read((Norlera.Model.AccountGlobal)value, source);
            case 2: return Read((Norlera.Model.Achievement)value, source);
            case 3: return Read((Norlera.Model.BrokenEngine)value, source);
            case 4: return Read((Norlera.Model.BrokenEngineLevel)value, source);
            case 5: return Read((Norlera.Model.BrokenEngineWorld)value, source);
            case 6: return Read((Norlera.Model.Chef)value, source);
            case 7: return Read((Norlera.Model.ChefLevel)value, source);
            case 8: return Read((Norlera.Model.Edison)value, source);
            case 9: return Read((Norlera.Model.EdisonLevel)value, source);
            case 10: return Read((Norlera.Model.Room)value, source);
            case 11: return Read((Norlera.Model.Stomp)value, source);
            case 12: return Read((Norlera.Model.StompLevel)value, source);
            case 13: return Read((Norlera.Model.Upgrade)value, source);
            // Keys outside 0 to 13 return null instead of throwing.
            default: return null;
        }
    }
}
