// The Codec classes name the library's big integer without a namespace; it is App.Networking.BigNumber.
global using BigNumber = App.Networking.BigNumber;
