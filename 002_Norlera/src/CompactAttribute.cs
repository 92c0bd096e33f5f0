/*
 * Empty PropertyAttribute marker for fields; it carries no data or behaviour of its own.
 */
using UnityEngine;





public class CompactAttribute : PropertyAttribute
{
}
