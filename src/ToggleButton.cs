/*
 * ToogleButtonHandler receives the sending ToogleButton and a checked flag.
 */
using UnityEngine;

public delegate void ToogleButtonHandler( ToogleButton sender, bool isChecked);
