/*
 * Keeps characters that are not allowed in file names out of a TextMeshPro input field.
 */
using System.IO;
using UnityEngine;
using TMPro;

[CreateAssetMenu(fileName = "ExerciseNameValidator", menuName = "ScriptableObjects/ExerciseNameValidator")]
public class ExerciseNameValidator : TMP_InputValidator
{
	readonly char[] invalidChars = Path.GetInvalidFileNameChars();
	
	public override char Validate(ref string text, ref int pos, char ch)
	{
		foreach (char invalidchar in invalidChars)
		{
			// An invalid character returns before insertion, leaving text and pos unchanged.
			if (ch == invalidchar)
			{
				return ch;
			}
		}
		text = text.Insert(pos, ch.ToString());
		pos += 1;
		return ch;
	}
}
