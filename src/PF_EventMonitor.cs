using PlayFab;
using PlayFab.ClientModels;
using TELVEZO;
