/*
 * States of a multi-batch loader: waiting, then loading, then complete.
 */
using UnityEngine;

public enum EWMultBatchLoaderState
{
	Waiting,
	Loading,
	Complete,
}
