/*
 * Checks that an Account makes the round trip through DataHelper save and load under a test key.
 * Fill builds an Account by reflection, giving every public field a value, with arrays and lists
 * of two filled items. AssertSame then walks the saved object and the loaded one side by side and
 * names the first field that differs by its path. A second test saves an empty Account and expects
 * its data parts to come back null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Norlera.Model;
using Xunit;

namespace Norlera.Tests
{
    public class SaveFormatTests : SceneTest
    {
        /// <summary>
        /// Shared by all Fill calls in one test instance, so strings, spans and numbers differ from
        /// field to field.
        /// </summary>
        int m_Next = 1;

        // Gives every public field a value of its own: numbers count up, lists get two filled items.
        object Fill(Type type)
        {
            if (type == typeof(bool)) return true;
            if (type == typeof(string)) return "s" + m_Next++;
            if (type == typeof(TimeSpan)) return TimeSpan.FromSeconds(m_Next++);
            // The last declared value is used, not the first.
            if (type.IsEnum) { Array values = Enum.GetValues(type); return values.GetValue(values.Length - 1); }
            // The counter is folded into 1 to 100 so every numeric type can hold it: a counter of
            // 7 gives 8, a counter of 100 gives 1.
            if (type.IsPrimitive) return Convert.ChangeType(m_Next++ % 100 + 1, type);
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(type.GetElementType(), 2);
                for (int i = 0; i < array.Length; i++) array.SetValue(Fill(type.GetElementType()), i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                list.Add(Fill(type.GetGenericArguments()[0]));
                list.Add(Fill(type.GetGenericArguments()[0]));
                return list;
            }
            // Any other type is built with its parameterless constructor, and only its public
            // instance fields are filled, recursively.
            object obj = Activator.CreateInstance(type);
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
                field.SetValue(obj, Fill(field.FieldType));
            return obj;
        }

        static void AssertSame(object expected, object actual, string path)
        {
            // Arrays and lists both match IList and are compared item by item; a null expected
            // value falls to the Equals branch.
            if (expected is IList list)
            {
                IList other = (IList)actual;
                Assert.True(list.Count == other.Count, path + ".Count");
                for (int i = 0; i < list.Count; i++) AssertSame(list[i], other[i], path + "[" + i + "]");
            }
            else if (expected != null && expected.GetType().Namespace == "Norlera.Model")
            {
                Assert.True(actual != null, path + " is null");
                foreach (FieldInfo field in expected.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    AssertSame(field.GetValue(expected), field.GetValue(actual), path + "." + field.Name);
            }
            else
            {
                // The static Equals treats two nulls as equal and reports the path and both values
                // on a mismatch.
                Assert.True(Equals(expected, actual), path + ": " + expected + " != " + actual);
            }
        }

        [Fact]
        public void AnAccountWithEveryFieldSetComesBackEqual()
        {
            var account = (Account)Fill(typeof(Account));

            // SaveData reports success as a bool; loading uses the same key.
            Assert.True(DataHelper.SaveData(account, "PPID_TEST"));
            var loaded = DataHelper.LoadData<Account>("PPID_TEST");

            AssertSame(account, loaded, "Account");
        }

        [Fact]
        public void AFreeSlotSavesNoPartsAndLoadsAsFree()
        {
            Assert.True(DataHelper.SaveData(new Account(), "PPID_TEST"));
            var loaded = DataHelper.LoadData<Account>("PPID_TEST");

            Assert.NotNull(loaded);
            Assert.Null(loaded.AccountGlobalData);
            Assert.Null(loaded.ChefData);
        }
    }
}
