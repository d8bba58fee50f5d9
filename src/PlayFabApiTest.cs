using NUnit.Framework;
using PlayFab.ClientModels;
