CREATE TABLE [Empresa] (
	[EmpresaId] decimal(18,0) NOT NULL,
	[EmpresaRazonSocial] varchar(100) NOT NULL,
	[EmpresaCorreo] varchar(100) NOT NULL,
	PRIMARY KEY ([EmpresaId])
);

CREATE TABLE [CAES] (
	[EmpresaId] decimal(18,0) NOT NULL,
	[CAERucE] decimal(12,0) NOT NULL,
	[CAETCFE] smallint NOT NULL,
	[CAESerie] varchar(2) NOT NULL,
	[CAEDNro] int NOT NULL,
	[CAEHNro] int NOT NULL,
	[CAEUAS] int NOT NULL,
	[CAEFVD] datetime NOT NULL,
	[CAEProximoVencimiento] smallint NOT NULL,
	PRIMARY KEY ([EmpresaId], [CAERucE], [CAETCFE], [CAESerie], [CAEDNro])
);

CREATE TABLE [MailMensaje] (
	[EmpresaId] decimal(18,0) NOT NULL,
	[MailMensajeId] decimal(18,0) NOT NULL,
	[MailMensajeFrom] varchar(100) NOT NULL,
	[MailMensajeTo] varchar(100) NOT NULL,
	[MailMensajeSubject] varchar(200) NOT NULL,
	[MailMensajeBodyHtml] varchar(2000) NOT NULL,
	[MailMensajeFechaHoraEnvio] datetime NOT NULL,
	[MailMensajeFechaHoraRecepcion] datetime NOT NULL,
	[MailMensajeEntradaSalida] char(1) NOT NULL,
	[MailMensajeProcesado] smallint NOT NULL,
	[MailMensajeUniqueId] varchar(100) NOT NULL,
	[MailMensajeError] varchar(2000) NOT NULL,
	PRIMARY KEY ([EmpresaId], [MailMensajeId])
);

CREATE TABLE [Parametro] (
	[ParametroCodigo] varchar(40) NOT NULL,
	[ParametroValor] varchar(200) NOT NULL,
	PRIMARY KEY ([ParametroCodigo])
);

CREATE TABLE [EmpresaParametro] (
	[EmpresaId] decimal(18,0) NOT NULL,
	[EmpresaParametroCodigo] varchar(40) NOT NULL,
	[EmpresaParametroValor] varchar(200) NOT NULL,
	PRIMARY KEY ([EmpresaId], [EmpresaParametroCodigo])
);
